namespace DraveRia
{
    // Resolution indexes of the receiver, as the r_* menu handlers send them.
    public enum ResolutionEnum
    {
        NTSC = 1,
        PAL,
        _480P,
        _576P,
        _720P_50Hz,
        _720P_60Hz,
        _1080i_50Hz,
        _1080i_60Hz,
        _1080P_50Hz,
        _1080P_60Hz,
        _800X600,
        _1024X768,
        _1280X800,
        _1280X1024,
        _1366X768
    }

    public enum RadioBandEnum
    {
        Band2_4_GHz = 0,
        Band5_GHz = 1
    }
}
