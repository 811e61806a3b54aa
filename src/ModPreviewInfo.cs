using GTA;

namespace BennysMotorworks
{
    /// <summary>
    /// How the shop shows one mod slot: its display name, the parts opened while its list is shown and
    /// the camera position that frames it.
    /// </summary>
    public class ModPreviewInfo
    {
        public ModPreviewInfo(string name, CameraPosition cameraPosition, params VehicleDoor[] openParts)
        {
            Name = name;
            CameraPosition = cameraPosition;
            OpenParts = openParts;
        }

        public string Name { get; private set; }

        public VehicleDoor[] OpenParts { get; private set; }

        public CameraPosition CameraPosition { get; private set; }
    }
}
