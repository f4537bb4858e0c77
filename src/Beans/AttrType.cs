/*
 * Names the attribute kinds, SocModule 0 through EarphoneJack 17; reordering members shifts every
 * later integer value.
 */
namespace Beans
{
    public enum AttrType
    {
        SocModule,
        Ram,
        Storage,
        Speaker,
        Vibrator,
        ChargingPort,
        SDCardSupport,
        Battery,
        ChargeRate,
        BaseBand,
        FingerLock,
        TouchScreen,
        Glass,
        Keyboard,
        WaterProof,
        FrontCamera,
        BackCamera,
        EarphoneJack,
    }
}
