/*
 * Pairs a string with an unsigned size. Nothing here keeps m_nSize in step with m_strData.
 */
namespace SetUp.Utils
{
    public struct stXML
    {
        public string m_strData;
        public uint m_nSize;
    }
}
