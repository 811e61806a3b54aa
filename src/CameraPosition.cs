/*
 * Two enums: the vehicle parts the camera can be aimed at, and whether it orbits the car or looks
 * from first person.
 */
using GTA;
using GTA.Math;
namespace BennysMotorworks
{
    public enum CameraPosition
    {
        Car,
        Interior,
        Engine,
        Trunk,
        FrontBumper,
        RearBumper,
        Grille,
        Tank,
        Plaque,
        BackPlate,
        FrontPlate,
        Wheels
    }
    public enum CameraRotationMode
    {
        Around,
        FirstPerson
    }
}
