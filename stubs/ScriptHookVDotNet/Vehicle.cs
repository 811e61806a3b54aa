// Stand-in for ScriptHookVDotNet's Vehicle and its enums (v2 API): the game's vehicle, here a record in memory
// that the natives of GTA.Native find by its handle.
using System.Collections.Generic;
using GTA.Math;

namespace GTA
{
    public sealed class Vehicle
    {
        private static readonly Dictionary<int, Vehicle> Vehicles = new Dictionary<int, Vehicle>();

        private readonly HashSet<VehicleDoor> _openDoors = new HashSet<VehicleDoor>();

        internal readonly Dictionary<int, int> ModCounts = new Dictionary<int, int>();
        internal readonly Dictionary<int, int> Mods = new Dictionary<int, int>();
        internal readonly Dictionary<int, bool> ModVariations = new Dictionary<int, bool>();
        internal readonly HashSet<int> ToggleMods = new HashSet<int>();
        /// <summary>Paint type, colour and pearl of each paint.</summary>
        internal readonly int[] ModColor1 = new int[3], ModColor2 = new int[3];
        /// <summary>Pearl and wheel colour.</summary>
        internal readonly int[] ExtraColours = new int[2];
        internal readonly int[] NeonColour = new int[3], TyreSmokeColour = new int[3];
        internal readonly bool[] Neons = new bool[4];
        internal int PlateIndex;

        public Vehicle(int handle)
        {
            Handle = handle;
            Vehicles[handle] = this;
        }

        internal static Vehicle FromHandle(int handle)
        {
            return Vehicles[handle];
        }

        public int Handle { get; private set; }

        public VehicleWheelType WheelType { get; set; }

        public VehicleColor PrimaryColor
        {
            get { return (VehicleColor)ModColor1[1]; }
            set { ModColor1[1] = (int)value; }
        }

        public VehicleColor SecondaryColor
        {
            get { return (VehicleColor)ModColor2[1]; }
            set { ModColor2[1] = (int)value; }
        }

        public Vector3 Position { get; private set; }

        /// <summary>The stand-in's vehicles stand level, facing north: x right, y forward, z up.</summary>
        public Vector3 GetOffsetInWorldCoords(Vector3 offset)
        {
            return Position + offset;
        }

        public void OpenDoor(VehicleDoor door, bool loose, bool instantly)
        {
            _openDoors.Add(door);
        }

        public void CloseDoor(VehicleDoor door, bool instantly)
        {
            _openDoors.Remove(door);
        }

        public bool IsDoorOpen(VehicleDoor door)
        {
            return _openDoors.Contains(door);
        }

        /// <summary>The host's part: how many mods of a slot the vehicle's model has.</summary>
        public void SetModCount(VehicleMod mod, int count)
        {
            ModCounts[(int)mod] = count;
        }
    }

    public enum VehicleMod
    {
        Spoilers = 0,
        FrontBumper = 1,
        RearBumper = 2,
        SideSkirt = 3,
        Exhaust = 4,
        Frame = 5,
        Grille = 6,
        Hood = 7,
        Fender = 8,
        RightFender = 9,
        Roof = 10,
        Engine = 11,
        Brakes = 12,
        Transmission = 13,
        Horns = 14,
        Suspension = 15,
        Armor = 16,
        FrontWheels = 23,
        BackWheels = 24,
        PlateHolder = 25,
        VanityPlates = 26,
        TrimDesign = 27,
        Ornaments = 28,
        Dashboard = 29,
        DialDesign = 30,
        DoorSpeakers = 31,
        Seats = 32,
        SteeringWheels = 33,
        ColumnShifterLevers = 34,
        Plaques = 35,
        Speakers = 36,
        Trunk = 37,
        Hydraulics = 38,
        EngineBlock = 39,
        AirFilter = 40,
        Struts = 41,
        ArchCover = 42,
        Aerials = 43,
        Trim = 44,
        Tank = 45,
        Windows = 46,
        Livery = 48
    }

    public enum VehicleToggleMod
    {
        Turbo = 18,
        TyreSmoke = 20
    }

    /// <summary>The game's wheel types, 0 to 9; the shop names them itself.</summary>
    public enum VehicleWheelType
    {
    }

    /// <summary>The game's colour ids; the shop passes them as numbers.</summary>
    public enum VehicleColor
    {
    }

    public enum VehicleDoor
    {
        FrontLeftDoor = 0,
        FrontRightDoor = 1,
        Hood = 4,
        Trunk = 5
    }
}
