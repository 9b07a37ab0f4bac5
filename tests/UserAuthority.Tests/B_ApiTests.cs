using System.Collections.Generic;
using System.Linq;
using UserAuthority.BLL;
using UserAuthority.Common;
using UserAuthority.Model;
using Xunit;

namespace UserAuthority.Tests
{
    /// <summary>
    /// Login, rights and menus against the SQL Server stand-in with the AWS_V5 script loaded
    /// (user admin/admin in group ADMIN, which holds every menu).
    /// </summary>
    public class B_ApiTests
    {
        [Fact]
        public void LoginAcceptsTheRightPasswordAndRefusesAWrongOne()
        {
            B_Api api = new B_Api();
            api.Logout();

            Assert.False(api.Login("admin", "wrong"));
            Assert.False(api.Login("nobody", "admin"));
            Assert.Equal("", Mtd.UserName);
            Assert.Equal(Mtd.DefaultGroupNo, Mtd.UserGroupNo);

            Assert.True(api.Login("admin", "admin"));
            Assert.Equal("admin", Mtd.UserName);
            Assert.Equal("管理员", Mtd.UserNickName);
            Assert.Equal("ADMIN", Mtd.UserGroupNo);
            Assert.Equal(new[] { "FMonit", "Finish", "MeterOver", "Reset", "Switch", "WMonit" },
                api.GetAuthByMenuNo("M037").Select(a => a.AuthNo).OrderBy(a => a, System.StringComparer.Ordinal));
        }

        [Fact]
        public void ChangePasswordRefusesAWrongOldPassword()
        {
            B_Api api = new B_Api();
            B_User bu = new B_User();
            bu.AddUser("ua_pw", "PW", "old");
            try
            {
                Assert.True(api.Login("ua_pw", "old"));
                Assert.False(bu.ChangePassword("bad", "new"));
                Assert.True(bu.ChangePassword("old", "new"));
                Assert.False(api.Login("ua_pw", "old"));
                Assert.True(api.Login("ua_pw", "new"));
            }
            finally
            {
                bu.DeleteUser("ua_pw");
                api.Logout();
            }
        }

        [Fact]
        public void AGroupWithoutTheRightToACodeGetsThatMenuItemDisabled()
        {
            B_Api api = new B_Api();
            B_User bu = new B_User();
            bu.AddGroup("UA_OP", "Operator");
            bu.AddUser("ua_op", "Op", "op");
            try
            {
                bu.SetUserGroup("ua_op", "UA_OP");
                bu.SaveGroupAuth("UA_OP", new List<string> { "MG07", "M022" },
                    new List<AuthModel> { new AuthModel { MenuNo = "M037", AuthNo = "Reset" } });
                Assert.True(api.Login("ua_op", "op"));
                Assert.Equal("UA_OP", Mtd.UserGroupNo);

                Dictionary<string, MenuModel> menus = api.GetMenus().ToDictionary(m => m.MenuNo);
                Assert.True(menus["MG07"].Enabled);
                Assert.True(menus["M022"].Enabled);
                Assert.False(menus["M038"].Enabled);
                Assert.False(menus["M034"].Enabled);
                Assert.Equal(new[] { "Reset" }, api.GetAuthByMenuNo("M037").Select(a => a.AuthNo));

                // Logging out falls back to DEFAULT, which may log in but not change passwords.
                api.Logout();
                menus = api.GetMenus().ToDictionary(m => m.MenuNo);
                Assert.True(menus["M032"].Enabled);
                Assert.False(menus["M022"].Enabled);
                Assert.Empty(api.GetAuthByMenuNo("M037"));
            }
            finally
            {
                bu.DeleteUser("ua_op");
                bu.DeleteGroup("UA_OP");
                api.Logout();
            }
        }

        [Fact]
        public void TheMenuIsBuiltInTheChosenLanguageWithoutHiddenCodes()
        {
            string language = Mtd.Language;
            try
            {
                B_Api api = new B_Api();
                api.ArrHideMenu.Add("M058");
                api.ArrHideMenu.Add("MG07");

                Mtd.Language = "zh-TW";
                List<MenuModel> menus = api.GetMenus();
                Assert.Equal("報表", menus.Single(m => m.MenuNo == "MG04").MenuText);
                // Each group follows its parent, in Sort order.
                List<string> reports = menus.Where(m => m.ParentNo == "MG04").Select(m => m.MenuNo).ToList();
                Assert.Equal("M040", reports[0]);
                Assert.True(menus.FindIndex(m => m.MenuNo == "MG04") < menus.FindIndex(m => m.MenuNo == "M040"));
                // Hidden codes (and what lies under them) and the rights-only M037 are left out.
                Assert.DoesNotContain(menus, m => m.MenuNo == "M058" || m.MenuNo == "MG07" || m.MenuNo == "M038" || m.MenuNo == "M037");

                Mtd.Language = "en-US";
                Assert.Equal("Reports", api.GetMenus().Single(m => m.MenuNo == "MG04").MenuText);
                // A language without texts shows the English ones.
                Mtd.Language = "vi-VN";
                Assert.Equal("Reports", api.GetMenus().Single(m => m.MenuNo == "MG04").MenuText);
            }
            finally
            {
                Mtd.Language = language;
            }
        }
    }
}
