// The game's part, and no more: creates a car in the stand-in, seats the player in it, creates the shop
// script as the script host would, then runs a frame for each command read from standard input.
using System;
using System.Collections.Generic;
using GTA;
using GTA.Native;
using Shop = BennysMotorworks;

static class Program
{
    /// <summary>
    /// Maps each command word to the frontend controls pressed in its frame. The lookup uses the
    /// trimmed line and is case-sensitive, so "Up" counts as unknown. "open" presses no control
    /// because it acts through a key-down event instead.
    /// </summary>
    static readonly Dictionary<string, Control[]> Commands = new Dictionary<string, Control[]>
    {
        { "open", new Control[0] },
        { "up", new[] { Control.FrontendUp } },
        { "down", new[] { Control.FrontendDown } },
        { "select", new[] { Control.FrontendAccept } },
        { "back", new[] { Control.FrontendCancel } }
    };

    static void Main()
    {
        // Sets how many mods the car has in a few slots. MainMenu lists a slot only when the game
        // reports a nonzero mod count for it, and FrontWheels belong to WheelMenu rather than to a
        // list.
        var car = new Vehicle(1);
        car.SetModCount(VehicleMod.Spoilers, 4);
        car.SetModCount(VehicleMod.FrontBumper, 3);
        car.SetModCount(VehicleMod.EngineBlock, 3);
        car.SetModCount(VehicleMod.Trunk, 2);
        car.SetModCount(VehicleMod.Seats, 5);
        car.SetModCount(VehicleMod.PlateHolder, 3);
        car.SetModCount(VehicleMod.VanityPlates, 4);
        car.SetModCount(VehicleMod.FrontWheels, 24);
        // OnKeyDown ignores the shop key unless the player's character has a current vehicle, so
        // the car must be occupied before "open".
        Game.Player.Character.SetIntoVehicle(car, VehicleSeat.Driver);

        // Constructing the script subscribes its tick and key-down handlers, so it must exist
        // before the first frame runs.
        var script = new Shop.BennysMotorworks();
        Console.WriteLine("Commands, one a frame: open (the shop key, " + Shop.BennysMotorworks.ShopKey + "), up, down, select, back");

        string line;
        // ReadLine returns null at end of input, which ends the loop and moves on to the report.
        while ((line = Console.ReadLine()) != null)
        {
            Control[] pressed;
            // Unknown lines are reported and skipped without running any frame.
            if (!Commands.TryGetValue(line.Trim(), out pressed))
            {
                Console.WriteLine("Unknown command: " + line);
                continue;
            }
            // The key-down is raised before the frame, so the shop is already open when that
            // frame's tick runs; a second "open" while the shop is open does nothing.
            if (line.Trim() == "open")
                script.RaiseKeyDown(Shop.BennysMotorworks.ShopKey);
            script.RunFrame(pressed);
            // A frame with nothing pressed, so that a menu shown by the command draws itself.
            script.RunFrame();
        }

        // A list still open at end of input shows its highlighted preview, because the fitted mod
        // is put back only when a list closes.
        Report(car.Handle);
    }

    static void Report(int car)
    {
        Console.WriteLine("== The car now ==");
        // Only ModNames slots are listed here. A mod index of -1, which the shop's lists use for
        // "Stock", is left out.
        foreach (var mod in Shop.MainMenu.ModNames)
        {
            int index = Function.Call<int>(Hash.GET_VEHICLE_MOD, car, mod.Key);
            if (index >= 0)
                Console.WriteLine(mod.Value.Name + ": mod " + index);
        }
        // Each of these calls fills three outputs; only the first two are printed.
        int[] primary = Read(Hash.GET_VEHICLE_MOD_COLOR_1, car, 3);
        int[] secondary = Read(Hash.GET_VEHICLE_MOD_COLOR_2, car, 3);
        int[] extra = Read(Hash.GET_VEHICLE_EXTRA_COLOURS, car, 2);
        Console.WriteLine("Primary paint: type " + primary[0] + ", colour " + primary[1]);
        Console.WriteLine("Secondary paint: type " + secondary[0] + ", colour " + secondary[1]);
        Console.WriteLine("Pearl: " + extra[0] + ", wheel colour: " + extra[1]);
        // Wheels are reported separately because ModNames leaves them out.
        Console.WriteLine("Wheel type: " + Function.Call<int>(Hash.GET_VEHICLE_WHEEL_TYPE, car)
            + ", rim: " + Function.Call<int>(Hash.GET_VEHICLE_MOD, car, (int)VehicleMod.FrontWheels)
            + ", custom tyres: " + Function.Call<bool>(Hash.GET_VEHICLE_MOD_VARIATION, car, (int)VehicleMod.FrontWheels));
        Console.WriteLine("Tyre smoke: " + Function.Call<bool>(Hash.IS_TOGGLE_MOD_ON, car, (int)VehicleToggleMod.TyreSmoke)
            + ", colour " + string.Join(" ", Read(Hash.GET_VEHICLE_TYRE_SMOKE_COLOR, car, 3)));
        Console.Write("Neons (left, right, front, back):");
        // Neon indexes 0 to 3 are printed in the order named on the line above.
        for (int i = 0; i < 4; i++)
            Console.Write(" " + Function.Call<bool>(Hash.GET_VEHICLE_NEON_ENABLED, car, i));
        Console.WriteLine(", colour " + string.Join(" ", Read(Hash.GET_VEHICLE_NEON_COLOUR, car, 3)));
        Console.WriteLine("Xenon: " + Function.Call<bool>(Hash.IS_TOGGLE_MOD_ON, car, 22)
            + ", turbo: " + Function.Call<bool>(Hash.IS_TOGGLE_MOD_ON, car, (int)VehicleToggleMod.Turbo));
        Console.WriteLine("Plate: " + Function.Call<int>(Hash.GET_VEHICLE_NUMBER_PLATE_TEXT_INDEX, car));
        // Camera.Stop sets the rendering camera to null when the main menu closes, so a camera
        // here means the shop was still open.
        Console.WriteLine(World.RenderingCamera == null
            ? "Camera: the game's own"
            : "Camera: the shop's, at " + World.RenderingCamera.Position + " looking at " + World.RenderingCamera.PointedAt);
    }

    static int[] Read(Hash hash, int car, int count)
    {
        // Argument 0 is the car and each output fills the following slot. For count 3 that gives
        // four arguments (the car, then three outputs), and three ints come back in output order.
        var outputs = new OutputArgument[count];
        var arguments = new InputArgument[count + 1];
        arguments[0] = car;
        for (int i = 0; i < count; i++)
            arguments[i + 1] = outputs[i] = new OutputArgument();
        Function.Call(hash, arguments);
        return Array.ConvertAll(outputs, output => output.GetResult<int>());
    }
}
