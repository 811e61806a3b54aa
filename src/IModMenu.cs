/*
 * Contract for a mod menu: a processing step, an open hook and an items flag.
 */
using GTA;
namespace BennysMotorworks
{
    public interface IModMenu
    {
        void Process();
        void OnOpen();
        bool HasItems { get; set; }
    }
}
