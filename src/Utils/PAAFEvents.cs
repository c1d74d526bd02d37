/*
 * Holds two numeric event codes, 35 and 36, as writable static fields.
 */
namespace SetUp.Utils
{
    public class PAAFEvents
    {
        public static ushort PAAFUpgraderBoarded = 35;
        public static ushort PAAFUpgraderNotBoarded = 36;
    }
}
