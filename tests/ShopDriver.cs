using System;
using System.IO;
using System.Linq;
using GTA;

/// <summary>
/// Drives the shop script as the example program does: a frame for each press, then a frame with
/// nothing pressed; reads the menus from what they draw.
/// </summary>
sealed class ShopDriver
{
    private static int _lastHandle;
    private readonly StringWriter _screen = new StringWriter();
    private readonly BennysMotorworks.BennysMotorworks _script = new BennysMotorworks.BennysMotorworks();

    public readonly Vehicle Car = new Vehicle(++_lastHandle);

    public ShopDriver(params VehicleMod[] slotsWithMods)
    {
        foreach (var slot in slotsWithMods)
            Car.SetModCount(slot, 3);
        Car.SetModCount(VehicleMod.FrontWheels, 24);
        Game.Player.Character.SetIntoVehicle(Car, VehicleSeat.Driver);
        Console.SetOut(_screen);
    }

    /// <summary>The items of the menu drawn last, as far as they are in view.</summary>
    public string[] Items
    {
        get { return Lines.Select(line => line.Substring(3).Replace("  [car]", "")).ToArray(); }
    }

    public string Highlighted
    {
        get { return Items[Array.FindIndex(Lines, line => line.StartsWith(" > "))]; }
    }

    public string Badged
    {
        get { return Items[Array.FindIndex(Lines, line => line.EndsWith("  [car]"))]; }
    }

    private string[] Lines
    {
        get
        {
            var screen = _screen.ToString();
            return screen.Substring(screen.LastIndexOf("== ")).Split('\n')
                .Where(line => line.StartsWith("   ") && !line.StartsWith("     ") || line.StartsWith(" > ")).ToArray();
        }
    }

    public void Open()
    {
        _script.RaiseKeyDown(BennysMotorworks.BennysMotorworks.ShopKey);
        _script.RunFrame();
    }

    public void Up(int times = 1)
    {
        Press(Control.FrontendUp, times);
    }

    public void Down(int times = 1)
    {
        Press(Control.FrontendDown, times);
    }

    public void Select()
    {
        Press(Control.FrontendAccept, 1);
    }

    public void Back(int times = 1)
    {
        Press(Control.FrontendCancel, times);
    }

    /// <summary>Moves down to the item and selects it.</summary>
    public void Choose(string item)
    {
        for (var step = 0; Highlighted != item; step++)
        {
            if (step == 300)
                throw new InvalidOperationException("No item " + item);
            Down();
        }
        Select();
    }

    private void Press(Control control, int times)
    {
        for (var i = 0; i < times; i++)
        {
            _script.RunFrame(control);
            _script.RunFrame();
        }
    }
}
