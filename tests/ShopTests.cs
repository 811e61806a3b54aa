using System.Drawing;
using System.Linq;
using BennysMotorworks;
using GTA;
using GTA.Native;
using Xunit;
using Camera = BennysMotorworks.Camera;

// The stand-ins keep the game's state in static members.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShopTests
{
    /// <summary>
    /// A slot that was never set reads as -1, so a fitted mod reads as its index.
    /// </summary>
    private static int Mod(ShopDriver shop, VehicleMod slot)
    {
        return Function.Call<int>(Hash.GET_VEHICLE_MOD, shop.Car.Handle, (int)slot);
    }

    private static bool IsOn(ShopDriver shop, int toggleMod)
    {
        return Function.Call<bool>(Hash.IS_TOGGLE_MOD_ON, shop.Car.Handle, toggleMod);
    }

    private static int[] Read(ShopDriver shop, Hash hash, int count)
    {
        var outputs = new OutputArgument[count];
        var arguments = new InputArgument[count + 1];
        arguments[0] = shop.Car.Handle;
        for (var i = 0; i < count; i++)
            arguments[i + 1] = outputs[i] = new OutputArgument();
        Function.Call(hash, arguments);
        return System.Array.ConvertAll(outputs, output => output.GetResult<int>());
    }

    /// <summary>
    /// Aqua, for example, gives 0, 255, 255.
    /// </summary>
    private static int[] Rgb(KnownColor name)
    {
        var color = Color.FromKnownColor(name);
        return new int[] { color.R, color.G, color.B };
    }

    [Fact]
    public void OpeningShowsTheCarsCategoriesAndBackingOutClosesTheShop()
    {
        // Only the slots given here get a mod count (3), plus the 24 front wheels, so Spoilers
        // shows at the top while Plate Holder is left to the Plates menu.
        var shop = new ShopDriver(VehicleMod.Spoilers, VehicleMod.PlateHolder);
        shop.Open();
        Assert.Equal(new[] { "Spoilers", "Respray", "Wheels", "Lights", "Plates", "Turbo" }, shop.Items);
        Assert.NotNull(World.RenderingCamera);
        Assert.Equal(CameraPosition.Car, Camera.MainCameraPosition);

        shop.Back();
        Assert.Null(World.RenderingCamera);
    }

    /// <summary>
    /// Selecting fits the mod and badges it, moving down only previews the next one, and Back puts
    /// the fitted mod back, closes the hood and returns the camera to the car.
    /// </summary>
    [Fact]
    public void ABodyPartListFitsPreviewsAndRestoresWhileFramingThePart()
    {
        var shop = new ShopDriver(VehicleMod.EngineBlock);
        shop.Open();
        shop.Choose("Engine Block");
        Assert.Equal(CameraPosition.Engine, Camera.MainCameraPosition);
        Assert.True(shop.Car.IsDoorOpen(VehicleDoor.Hood));

        shop.Choose("EngineBlock 1");
        Assert.Equal(1, Mod(shop, VehicleMod.EngineBlock));
        Assert.Equal("EngineBlock 1", shop.Badged);
        shop.Down();
        Assert.Equal(2, Mod(shop, VehicleMod.EngineBlock));

        shop.Back();
        Assert.Equal(1, Mod(shop, VehicleMod.EngineBlock));
        Assert.False(shop.Car.IsDoorOpen(VehicleDoor.Hood));
        Assert.Equal(CameraPosition.Car, Camera.MainCameraPosition);
    }

    [Fact]
    public void ATyreOnBennysOriginalsMovesTheRimToItsBlockAndTheListFollows()
    {
        var shop = new ShopDriver();
        shop.Open();
        shop.Choose("Wheels");
        Assert.Equal(CameraPosition.Wheels, Camera.MainCameraPosition);
        shop.Choose("Tyres");
        // Previewing a tyre and backing out without choosing must leave the variation flag off.
        shop.Down();
        shop.Back();
        Assert.False(Function.Call<bool>(Hash.GET_VEHICLE_MOD_VARIATION, shop.Car.Handle, (int)VehicleMod.FrontWheels));

        shop.Choose("Wheel Type");
        shop.Choose("Benny's Originals");
        shop.Choose("FrontWheels 3");
        Assert.Equal(8, Function.Call<int>(Hash.GET_VEHICLE_WHEEL_TYPE, shop.Car.Handle));
        Assert.Equal(3, Mod(shop, VehicleMod.FrontWheels));

        // Leaves the rim list and the wheel type list, back to the Wheels menu.
        shop.Back(2);
        shop.Choose("Tyres");
        shop.Choose("White");
        // The White tyre on Benny's Originals moves rim 3 up by 62, to 65, and sets the variation
        // flag, so the reopened list starts at 62 and badges 65.
        Assert.Equal(65, Mod(shop, VehicleMod.FrontWheels));
        Assert.True(Function.Call<bool>(Hash.GET_VEHICLE_MOD_VARIATION, shop.Car.Handle, (int)VehicleMod.FrontWheels));

        shop.Back();
        shop.Choose("Wheel Type");
        shop.Choose("Benny's Originals");
        Assert.Equal("FrontWheels 62", shop.Items[0]);
        Assert.Equal("FrontWheels 65", shop.Badged);
    }

    /// <summary>
    /// Up twice from Aqua reaches None, whose preview keeps the Aqua colour; selecting None then
    /// switches the tyre smoke toggle off.
    /// </summary>
    [Fact]
    public void TyreSmokePreviewsTheHighlightedColourAndNoneTurnsItOff()
    {
        var shop = new ShopDriver();
        shop.Open();
        shop.Choose("Wheels");
        shop.Choose("Tyre Smoke");
        shop.Down();
        Assert.Equal("Antique White", shop.Highlighted);
        Assert.Equal(Rgb(KnownColor.AntiqueWhite), Read(shop, Hash.GET_VEHICLE_TYRE_SMOKE_COLOR, 3));

        shop.Choose("Aqua");
        Assert.True(IsOn(shop, (int)VehicleToggleMod.TyreSmoke));
        Assert.Equal(Rgb(KnownColor.Aqua), Read(shop, Hash.GET_VEHICLE_TYRE_SMOKE_COLOR, 3));

        shop.Up(2);
        Assert.Equal(Rgb(KnownColor.Aqua), Read(shop, Hash.GET_VEHICLE_TYRE_SMOKE_COLOR, 3));
        shop.Select();
        Assert.False(IsOn(shop, (int)VehicleToggleMod.TyreSmoke));
    }

    [Fact]
    public void AWheelColorKeepsThePearlAndBackRestoresTheChosenOne()
    {
        var shop = new ShopDriver();
        // Pearl 5 and wheel colour 0 are set before opening, so each read below shows that the
        // menu changes only the second value.
        Function.Call(Hash.SET_VEHICLE_EXTRA_COLOURS, shop.Car.Handle, 5, 0);
        shop.Open();
        shop.Choose("Wheels");
        shop.Choose("Wheel Color");
        shop.Choose("Graphite");
        Assert.Equal(new[] { 5, 1 }, Read(shop, Hash.GET_VEHICLE_EXTRA_COLOURS, 2));
        Assert.Equal("Graphite", shop.Badged);

        shop.Down();
        Assert.Equal(new[] { 5, 11 }, Read(shop, Hash.GET_VEHICLE_EXTRA_COLOURS, 2));
        shop.Back();
        Assert.Equal(new[] { 5, 1 }, Read(shop, Hash.GET_VEHICLE_EXTRA_COLOURS, 2));
    }

    [Fact]
    public void ResprayPaintsAFinishAndShadePreviewsAndRestores()
    {
        var shop = new ShopDriver();
        shop.Open();
        shop.Choose("Respray");
        shop.Choose("Primary Color");
        shop.Choose("Metallic");
        shop.Choose("Graphite");
        // Take(2) compares paint type and colour and leaves the pearl, the third output,
        // unchecked; Metallic is type 1 here.
        Assert.Equal(new[] { 1, 2 }, Read(shop, Hash.GET_VEHICLE_MOD_COLOR_1, 3).Take(2));
        Assert.Equal("Graphite", shop.Badged);

        shop.Down();
        Assert.Equal(new[] { 1, 3 }, Read(shop, Hash.GET_VEHICLE_MOD_COLOR_1, 3).Take(2));
        // Leaves the colour list and the finish list, restoring Graphite, and lands on the Respray
        // menu, where Secondary Color is chosen next.
        shop.Back(2);
        Assert.Equal(new[] { 1, 2 }, Read(shop, Hash.GET_VEHICLE_MOD_COLOR_1, 3).Take(2));

        shop.Choose("Secondary Color");
        shop.Choose("Matte");
        shop.Choose("Light Gray");
        Assert.Equal(new[] { 3, 2 }, Read(shop, Hash.GET_VEHICLE_MOD_COLOR_2, 3).Take(2));
    }

    [Fact]
    public void LightsSwitchXenonsNeonSidesAndAColourTheNextOpeningMarks()
    {
        var shop = new ShopDriver();
        // Toggle 22, the one Xenon Lights switches on, is set before opening, so backing out of
        // Headlights without choosing must leave it on.
        Function.Call(Hash.TOGGLE_VEHICLE_MOD, shop.Car.Handle, 22, true);
        shop.Open();
        shop.Choose("Lights");
        shop.Choose("Headlights");
        shop.Back();
        Assert.True(IsOn(shop, 22));
        shop.Choose("Headlights");
        shop.Choose("Stock Lights");
        Assert.False(IsOn(shop, 22));
        shop.Choose("Xenon Lights");
        Assert.True(IsOn(shop, 22));
        shop.Back();

        shop.Choose("Neon Layout");
        shop.Choose("Front and Back");
        // Front and Back lights only sides 2 and 3 and leaves 0 and 1 off.
        for (var side = 0; side < 4; side++)
            Assert.Equal(side >= 2, Function.Call<bool>(Hash.GET_VEHICLE_NEON_ENABLED, shop.Car.Handle, side));
        shop.Back();

        shop.Choose("Neon Color");
        shop.Choose("Aqua");
        Assert.Equal(Rgb(KnownColor.Aqua), Read(shop, Hash.GET_VEHICLE_NEON_COLOUR, 3));
        // Leaves the colour list, Lights and the shop; on reopening, Aqua must be badged from the
        // colour read off the car.
        shop.Back(3);
        shop.Open();
        shop.Choose("Lights");
        shop.Choose("Neon Color");
        Assert.Equal("Aqua", shop.Badged);
    }

    [Fact]
    public void TurboGoesOnAndOffAndBackWithoutChoosingKeepsIt()
    {
        var shop = new ShopDriver();
        // Turbo is on before opening, so backing out without choosing must keep it.
        Function.Call(Hash.TOGGLE_VEHICLE_MOD, shop.Car.Handle, (int)VehicleToggleMod.Turbo, true);
        shop.Open();
        shop.Choose("Turbo");
        shop.Back();
        Assert.True(IsOn(shop, (int)VehicleToggleMod.Turbo));

        shop.Choose("Turbo");
        shop.Choose("None");
        Assert.False(IsOn(shop, (int)VehicleToggleMod.Turbo));
        shop.Choose("Turbo Tuning");
        Assert.True(IsOn(shop, (int)VehicleToggleMod.Turbo));
    }

    [Fact]
    public void PlatesSetTheColourFramingTheBackPlateAndFitAHolder()
    {
        var shop = new ShopDriver(VehicleMod.PlateHolder);
        shop.Open();
        shop.Choose("Plates");
        shop.Choose("Plate Color");
        Assert.Equal(CameraPosition.BackPlate, Camera.MainCameraPosition);
        shop.Choose("Yellow on Blue");
        Assert.Equal(2, Function.Call<int>(Hash.GET_VEHICLE_NUMBER_PLATE_TEXT_INDEX, shop.Car.Handle));
        shop.Back();
        Assert.Equal(CameraPosition.Car, Camera.MainCameraPosition);

        // The holder list also frames the back plate, and the driver gave PlateHolder three mods
        // to fit.
        shop.Choose("Plate Holder");
        Assert.Equal(CameraPosition.BackPlate, Camera.MainCameraPosition);
        shop.Choose("PlateHolder 1");
        Assert.Equal(1, Mod(shop, VehicleMod.PlateHolder));
    }
}
