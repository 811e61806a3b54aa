// Stand-in for ScriptHookVDotNet's GTA.Native (v2 API): the game's natives that the shop calls, carried out
// on the stand-in's vehicles in memory, so that what a SET or TOGGLE writes, the matching GET or IS reads back.
using System;
using System.Linq;

namespace GTA.Native
{
    /// <summary>
    /// In this stub the members take plain sequential values, while ScriptHookVDotNet's Hash enum
    /// gives each member its native's hash.
    /// </summary>
    public enum Hash
    {
        GET_MOD_TEXT_LABEL,
        _GET_LABEL_TEXT,
        GET_NUM_MOD_COLORS,
        GET_NUM_VEHICLE_MODS,
        GET_VEHICLE_EXTRA_COLOURS,
        GET_VEHICLE_MOD,
        GET_VEHICLE_MOD_COLOR_1,
        GET_VEHICLE_MOD_COLOR_2,
        GET_VEHICLE_MOD_VARIATION,
        GET_VEHICLE_NEON_COLOUR,
        GET_VEHICLE_NEON_ENABLED,
        GET_VEHICLE_NUMBER_PLATE_TEXT_INDEX,
        GET_VEHICLE_TYRE_SMOKE_COLOR,
        GET_VEHICLE_WHEEL_TYPE,
        IS_TOGGLE_MOD_ON,
        SET_VEHICLE_EXTRA_COLOURS,
        SET_VEHICLE_MOD,
        SET_VEHICLE_MOD_COLOR_1,
        SET_VEHICLE_MOD_COLOR_2,
        SET_VEHICLE_NEON_COLOUR,
        SET_VEHICLE_NEON_ENABLED,
        SET_VEHICLE_NUMBER_PLATE_TEXT_INDEX,
        SET_VEHICLE_TYRE_SMOKE_COLOR,
        SET_VEHICLE_WHEEL_TYPE,
        TOGGLE_VEHICLE_MOD
    }

    public class InputArgument
    {
        internal object Value;

        public static implicit operator InputArgument(int value) { return new InputArgument { Value = value }; }
        public static implicit operator InputArgument(bool value) { return new InputArgument { Value = value }; }
        public static implicit operator InputArgument(string value) { return new InputArgument { Value = value }; }
    }

    /// <summary>A value that a native writes for the caller to read.</summary>
    public class OutputArgument : InputArgument
    {
        public T GetResult<T>() { return (T)Value; }
    }

    public static class Function
    {
        /// <summary>The game's number of colours for each paint type, 0 Classic to 5 Chrome.</summary>
        private static readonly int[] ModColorCounts = { 75, 75, 75, 20, 5, 1 };

        public static void Call(Hash hash, params InputArgument[] arguments)
        {
            Run(hash, arguments);
        }

        public static T Call<T>(Hash hash, params InputArgument[] arguments)
        {
            return (T)Run(hash, arguments);
        }

        private static object Run(Hash hash, InputArgument[] arguments)
        {
            object[] a = arguments.Select(argument => argument.Value).ToArray();
            switch (hash)
            {
                case Hash.GET_NUM_MOD_COLORS:
                    return ModColorCounts[(int)a[0]];
                // Here the label gives back the slot's enum name and the index, so "MOD_39_1"
                // gives "EngineBlock 1"; the game instead looks up the text stored for the label.
                case Hash._GET_LABEL_TEXT:
                    // Labels are "MOD_<slot>_<index>", from GET_MOD_TEXT_LABEL.
                    string[] label = ((string)a[0]).Split('_');
                    return (VehicleMod)int.Parse(label[1]) + " " + label[2];
            }

            // Every other native acts on the vehicle whose handle comes first.
            Vehicle vehicle = Vehicle.FromHandle((int)a[0]);
            int value;
            switch (hash)
            {
                case Hash.GET_NUM_VEHICLE_MODS:
                    return vehicle.ModCounts.TryGetValue((int)a[1], out value) ? value : 0;
                case Hash.GET_MOD_TEXT_LABEL:
                    return "MOD_" + a[1] + "_" + a[2];
                case Hash.GET_VEHICLE_MOD:
                    return vehicle.Mods.TryGetValue((int)a[1], out value) ? value : -1;
                case Hash.SET_VEHICLE_MOD:
                    vehicle.Mods[(int)a[1]] = (int)a[2];
                    vehicle.ModVariations[(int)a[1]] = (bool)a[3];
                    return null;
                case Hash.GET_VEHICLE_MOD_VARIATION:
                    bool variation;
                    return vehicle.ModVariations.TryGetValue((int)a[1], out variation) && variation;
                case Hash.TOGGLE_VEHICLE_MOD:
                    if ((bool)a[2])
                        vehicle.ToggleMods.Add((int)a[1]);
                    else
                        vehicle.ToggleMods.Remove((int)a[1]);
                    return null;
                case Hash.IS_TOGGLE_MOD_ON:
                    return vehicle.ToggleMods.Contains((int)a[1]);
                case Hash.GET_VEHICLE_WHEEL_TYPE:
                    return (int)vehicle.WheelType;
                case Hash.SET_VEHICLE_WHEEL_TYPE:
                    vehicle.WheelType = (VehicleWheelType)(int)a[1];
                    return null;
                case Hash.GET_VEHICLE_NEON_ENABLED:
                    return vehicle.Neons[(int)a[1]];
                case Hash.SET_VEHICLE_NEON_ENABLED:
                    vehicle.Neons[(int)a[1]] = (bool)a[2];
                    return null;
                case Hash.GET_VEHICLE_NUMBER_PLATE_TEXT_INDEX:
                    return vehicle.PlateIndex;
                case Hash.SET_VEHICLE_NUMBER_PLATE_TEXT_INDEX:
                    vehicle.PlateIndex = (int)a[1];
                    return null;
                case Hash.GET_VEHICLE_MOD_COLOR_1: return Read(vehicle.ModColor1, arguments);
                case Hash.SET_VEHICLE_MOD_COLOR_1: return Write(vehicle.ModColor1, a);
                case Hash.GET_VEHICLE_MOD_COLOR_2: return Read(vehicle.ModColor2, arguments);
                case Hash.SET_VEHICLE_MOD_COLOR_2: return Write(vehicle.ModColor2, a);
                case Hash.GET_VEHICLE_EXTRA_COLOURS: return Read(vehicle.ExtraColours, arguments);
                case Hash.SET_VEHICLE_EXTRA_COLOURS: return Write(vehicle.ExtraColours, a);
                case Hash.GET_VEHICLE_NEON_COLOUR: return Read(vehicle.NeonColour, arguments);
                case Hash.SET_VEHICLE_NEON_COLOUR: return Write(vehicle.NeonColour, a);
                case Hash.GET_VEHICLE_TYRE_SMOKE_COLOR: return Read(vehicle.TyreSmokeColour, arguments);
                case Hash.SET_VEHICLE_TYRE_SMOKE_COLOR: return Write(vehicle.TyreSmokeColour, a);
            }
            // This stub throws for any native that is not listed, while the library's
            // Function.Call hands any hash to the game.
            throw new NotSupportedException(hash.ToString());
        }

        /// <summary>Gives the vehicle's values, in order, to the outputs after the handle.</summary>
        private static object Read(int[] values, InputArgument[] arguments)
        {
            for (int i = 1; i < arguments.Length; i++)
                ((OutputArgument)arguments[i]).Value = values[i - 1];
            return null;
        }

        /// <summary>Stores the arguments after the handle, in order, as the vehicle's values.</summary>
        private static object Write(int[] values, object[] a)
        {
            for (int i = 1; i < a.Length; i++)
                values[i - 1] = (int)a[i];
            return null;
        }
    }
}
