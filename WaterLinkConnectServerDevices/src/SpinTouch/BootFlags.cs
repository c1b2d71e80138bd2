/*
 * Five single-bit values, so any set of them combines into one int with bitwise OR.
 */
namespace WaterLinkConnectServer.Devices.SpinTouch
{
    enum BootFlags : int
    {
        BOOTLOADER = 0x01,
        FIRMWARE = 0x02,
        TEXT = 0x04,
        FONT = 0x08,
        IMAGES = 0x10
    }
}
