/*
 * Holds index values for the nIndex argument of Win32Apis.GetDeviceCaps, named after GDI device
 * capability constants. Cast a member to int for the call. Values are explicit and not in numeric
 * order, so members can be added or moved without shifting the others.
 */
namespace SetUp.Utils
{
    public enum DeviceCap
    {
        ASPECTX = 40,
        ASPECTXY = 44,
        ASPECTY = 42,
        BITSPIXEL = 12,
        BLTALIGNMENT = 0x77,
        CLIPCAPS = 0x24,
        COLORRES = 0x6c,
        CURVECAPS = 0x1c,
        DESKTOPHORZRES = 0x76,
        DESKTOPVERTRES = 0x75,
        DRIVERVERSION = 0,
        HORZRES = 8,
        HORZSIZE = 4,
        LINECAPS = 30,
        /// <summary>
        /// LOGPIXELSX and LOGPIXELSY ask for logical pixels per inch along the width and height of
        /// the device.
        /// </summary>
        LOGPIXELSX = 88,
        LOGPIXELSY = 90,
        NUMBRUSHES = 0x10,
        NUMCOLORS = 0x18,
        NUMFONTS = 0x16,
        NUMMARKERS = 20,
        NUMPENS = 0x12,
        NUMRESERVED = 0x6a,
        PDEVICESIZE = 0x1a,
        PHYSICALHEIGHT = 0x6f,
        PHYSICALOFFSETX = 0x70,
        PHYSICALOFFSETY = 0x71,
        PHYSICALWIDTH = 110,
        PLANES = 14,
        POLYGONALCAPS = 0x20,
        RASTERCAPS = 0x26,
        SCALINGFACTORX = 0x72,
        SCALINGFACTORY = 0x73,
        SHADEBLENDCAPS = 0x2d,
        SIZEPALETTE = 0x68,
        TECHNOLOGY = 2,
        TEXTCAPS = 0x22,
        VERTRES = 10,
        VERTSIZE = 6,
        VREFRESH = 0x74
    }
}
