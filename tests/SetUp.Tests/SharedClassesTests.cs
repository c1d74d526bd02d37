/*
 * Tests the shared helpers that the interview and the sign-in prompt use. ESIUtility turns an
 * enum's Description attributes into a list and maps a description back to its member, and it also
 * checks mail addresses. Helper and realmManagmentUtils read and update counts kept by the host.
 * Each host test first writes its value with HostSet, then calls the helper that reads the same
 * name.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using SetUp.Utils;
using Xunit;

namespace SetUp.Tests
{
    /// <summary>
    /// The shared own classes as the interview and the sign-in prompt call them.
    /// </summary>
    public class SharedClassesTests
    {
        /// <summary>
        /// Writes a named value into the host through the bridge library, which the helpers under
        /// test later read under that name.
        /// </summary>
        [DllImport("FeaturesBridge.dll")]
        private static extern void HostSet(string name, string value);

        // DetailScreen's company types as it declares them: its own enum is private to a WPF
        // control, which does not load here.
        private enum CompanyTypeID
        {
            /// <summary>
            /// The values are not in ascending order, so the list test can tell declaration order
            /// apart from value order.
            /// </summary>
            [Description("Sole Proprietorship")]
            SoleProprietor = 3,
            [Description("Partnership or LLP")]
            PartnershiporLLP = 1613,
            [Description("Single-Member LLC (Form-1040)")]
            LLCSingleMemberForm1040 = 3000,
            [Description("Multi-Member LLC (Form-1065)")]
            LLCMultiMemberForm1065 = 4000,
            [Description("Corporation")]
            Corporation = 1000,
            [Description("S Corporation")]
            SCorporation = 1255,
            [Description("Non-Profit")]
            NonProfit = 2000,
            [Description("Other / None")]
            Other = 9990,
        };

        [Fact]
        public void EnumToListGivesDescriptionsInDeclarationOrderAndEnumValueOfMapsThemBack()
        {
            string[] names = ESIUtility.EnumToList(typeof(CompanyTypeID));
            // SortCompanyType picks these eight by position, so the order is the declaration's,
            // not the values'.
            Assert.Equal(new[] { "Sole Proprietorship", "Partnership or LLP", "Single-Member LLC (Form-1040)",
                "Multi-Member LLC (Form-1065)", "Corporation", "S Corporation", "Non-Profit", "Other / None" }, names);

            // enumValueOf matches the Description text, and Convert.ToInt32 reads the member's
            // underlying value, which is 1255 for "S Corporation".
            Assert.Equal(1255, Convert.ToInt32(ESIUtility.enumValueOf("S Corporation", typeof(CompanyTypeID))));
            Assert.Equal(CompanyTypeID.Other, (CompanyTypeID)ESIUtility.enumValueOf("Other / None", typeof(CompanyTypeID)));
            // Text that matches no description throws ArgumentException instead of returning a
            // default member.
            Assert.Throws<ArgumentException>(() => ESIUtility.enumValueOf("Trust", typeof(CompanyTypeID)));
        }

        /// <summary>
        /// The cases are a plain address, a dotted local part with a plus tag on a multi-label
        /// domain, an empty string, a domain with no dot and a space in the local part; only the
        /// first two are expected to pass.
        /// </summary>
        [Theory]
        [InlineData("owner@example.com", true)]
        [InlineData("first.last+tag@mail.example.co.uk", true)]
        [InlineData("", false)]
        [InlineData("owner@example", false)]
        [InlineData("own er@example.com", false)]
        public void IsMailAddressValid(string address, bool valid)
        {
            Assert.Equal(valid, ESIUtility.IsMailAddressValid(address));
        }

        [Fact]
        public void TotalSkipDaysComeFromTheHostAsText()
        {
            // The host holds the value as text, and both overloads return it as text: "14" in,
            // "14" out.
            HostSet("TotalSkipDays", "14");
            Assert.Equal("14", Helper.GetTotalSkipDays());
            Assert.Equal("14", Helper.GetTotalSkipDays(true));
        }

        [Fact]
        public void SomeoneElseSkipIsRecordedWithTheHost()
        {
            HostSet("OIINonAdminSkipCount", "2");
            // Starting from a stored count of 2, one update is expected to leave the getter
            // returning 3 as an int.
            realmManagmentUtils.updatesomeOneElseSkipCount();
            Assert.Equal(3, realmManagmentUtils.getSomeOneElseSkipCount());
        }
    }
}
