using System.Collections.Generic;
using GTA;
using GTA.Math;

namespace BennysMotorworks
{
    /// <summary>
    /// The shop's scripted camera, which the game renders through while the shop is open. Setting
    /// MainCameraPosition frames that part of the vehicle being served.
    /// </summary>
    public static class Camera
    {
        /// <summary>
        /// For each position, the point the camera stands at and the point it looks at, in the
        /// vehicle's own coordinates: x to its right, y forward, z up.
        /// </summary>
        private static readonly Dictionary<CameraPosition, Vector3[]> Views = new Dictionary<CameraPosition, Vector3[]>
        {
            { CameraPosition.Car, new[] { new Vector3(3.5f, 4.5f, 1.5f), new Vector3(0f, 0f, 0.3f) } },
            { CameraPosition.Interior, new[] { new Vector3(0.5f, -0.4f, 1.1f), new Vector3(-0.3f, 0.6f, 0.6f) } },
            { CameraPosition.Engine, new[] { new Vector3(0f, 3.6f, 1.7f), new Vector3(0f, 1.5f, 0.5f) } },
            { CameraPosition.Trunk, new[] { new Vector3(0f, -4f, 1.7f), new Vector3(0f, -1.8f, 0.5f) } },
            { CameraPosition.FrontBumper, new[] { new Vector3(1.5f, 4.2f, 0.7f), new Vector3(0f, 2.2f, 0.3f) } },
            { CameraPosition.RearBumper, new[] { new Vector3(1.5f, -4.2f, 0.7f), new Vector3(0f, -2.2f, 0.3f) } },
            { CameraPosition.Grille, new[] { new Vector3(0f, 3.8f, 0.7f), new Vector3(0f, 2.2f, 0.5f) } },
            { CameraPosition.Tank, new[] { new Vector3(-3f, -1.8f, 1f), new Vector3(-1f, -1.2f, 0.6f) } },
            { CameraPosition.Plaque, new[] { new Vector3(0.4f, 0f, 1.1f), new Vector3(0f, 0.3f, 0.5f) } },
            { CameraPosition.BackPlate, new[] { new Vector3(0f, -3.8f, 0.6f), new Vector3(0f, -2.3f, 0.4f) } },
            { CameraPosition.FrontPlate, new[] { new Vector3(0f, 3.8f, 0.6f), new Vector3(0f, 2.3f, 0.4f) } },
            { CameraPosition.Wheels, new[] { new Vector3(3f, 2.8f, 0.6f), new Vector3(0.9f, 1.3f, 0.35f) } }
        };

        private static GTA.Camera _camera;
        private static Vehicle _vehicle;
        private static CameraPosition _position;

        public static CameraPosition MainCameraPosition
        {
            get { return _position; }
            set
            {
                _position = value;
                _camera.Position = _vehicle.GetOffsetInWorldCoords(Views[value][0]);
                _camera.PointAt(_vehicle.GetOffsetInWorldCoords(Views[value][1]));
            }
        }

        /// <summary>
        /// Creates the camera for the vehicle being served, renders through it and frames the whole car.
        /// </summary>
        public static void Start(Vehicle vehicle)
        {
            _vehicle = vehicle;
            _camera = World.CreateCamera(vehicle.Position, new Vector3(), 50f);
            World.RenderingCamera = _camera;
            MainCameraPosition = CameraPosition.Car;
        }

        /// <summary>
        /// Hands the view back to the game's own camera.
        /// </summary>
        public static void Stop()
        {
            World.RenderingCamera = null;
            _camera.Destroy();
            _camera = null;
        }
    }
}
