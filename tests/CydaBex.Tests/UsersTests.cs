/*
 * Checks users, roles and groups against the database. It covers login checks, user insert, update
 * and delete, the rights a role grants its users, and group members. Tests make unique logins and
 * names with Uid, assert through the Select operations or direct counts, and delete what they
 * created. The first test relies on the seeded admin account.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using CydaBex.Exceptions;
using CydaBex.Operations.Category.Delete;
using CydaBex.Operations.Category.Insert;
using CydaBex.Operations.Category.Select;
using CydaBex.Operations.Category.Update;
using static CydaBex.Tests.Db;

namespace CydaBex.Tests
{
    public class UsersTests
    {
        [Fact]
        public void FirstUserLogsInWithAllRightsOfHisRole()
        {
            // Password checks are case-sensitive, so "Admin" does not match the seeded "admin".
            Assert.True(SelectOperations.isValidCredentials("admin", "admin"));
            Assert.False(SelectOperations.isValidCredentials("admin", "Admin"));

            var user = SelectOperations.getUserByCredentials("admin", "admin");
            Assert.Equal(Admin, user.Id);
            Assert.False(user.Is_associate);
            // The first user must have every one of these buttons enabled and writable.
            foreach (string name in new[] { "btnAdminUser", "btnJobBill", "btnDocOFF", "btnDashboard" })
            {
                Assert.True(user.getResourceByName(name).IsEnabled, name);
                Assert.False(user.getResourceByName(name).IsReadonly, name);
            }
        }

        [Fact]
        public void UserIsInsertedUpdatedAndDeleted_DuplicateLoginIsRefused()
        {
            string login = Uid("u");
            // The user is created as an associate with password "secret", which the reads below
            // confirm.
            int id = NewUser(true, login, "secret");
            Assert.True(SelectOperations.isValidCredentials(login, "secret"));
            Assert.True(SelectOperations.existsLogin(D("usr_username", login)));
            Assert.True(SelectOperations.getUserByCredentials(login, "secret").Is_associate);

            // A second user with the same login throws DBException and leaves exactly one row.
            Assert.Throws<DBException>(() => NewUser(false, login));
            Assert.Equal(1, Count("an_user WHERE usr_username = @p0", login));

            // The new password travels in usr_pwdclear. After the update the old password fails
            // and the new one works.
            var edit = D("usr_id", id, "usr_name", "Renamed", "usr_surname", login, "usr_username", login,
                "usr_pwdclear", "changed", "usr_role", 1, "usr_title", "", "usr_associate", false, "usr_email", "",
                "usr_abbreviation", "RN", "trcoper_user", Admin);
            UpdateOperations.update_User(edit);
            Assert.True(SelectOperations.isValidCredentials(login, "changed"));
            Assert.False(SelectOperations.isValidCredentials(login, "secret"));
            Assert.Equal(0, Count("an_user WHERE usr_pwdclear IS NOT NULL"));   // only the hash is stored
            // the edit window starts with an empty password box: left empty, the password stays
            edit["usr_pwdclear"] = "";
            UpdateOperations.update_User(edit);
            Assert.True(SelectOperations.isValidCredentials(login, "changed"));
            // Both the full user list and getUser show the new name.
            Assert.Equal("Renamed", Rows(SelectOperations.getAllUsers(), "usr_id", id).Single()["usr_name"]);
            Assert.Equal("Renamed", SelectOperations.getUser(id).Rows[0]["usr_name"]);

            DeleteOperations.delete_User(D("usr_id", id, "trcoper_user", Admin));
            Assert.Empty(Rows(SelectOperations.getAllUsers(), "usr_id", id));
            // After the delete the login no longer exists and can be taken again.
            Assert.False(SelectOperations.existsLogin(D("usr_username", login)));
        }

        [Fact]
        public void RoleIsSavedWithItsResourcesAndGivesThemToItsUsers()
        {
            var resources = SelectOperations.getRoleBaseResource();
            // The seed holds 44 base resources, so adding one changes this count.
            Assert.Equal(44, resources.Rows.Count);
            int btnDoc = Id("SELECT roleres_id FROM an_role_resource WHERE roleres_name = 'btnDoc'");
            int btnJobBill = Id("SELECT roleres_id FROM an_role_resource WHERE roleres_name = 'btnJobBill'");

            string name = Uid("r");
            // Only two resources get values here. Every other resource has no value for this role.
            InsertOperations.save_Role(D("role_id", -1, "role_name", name, "trcoper_user", Admin, "role_values", L(
                D("roleval_resource", btnDoc, "roleval_enabled", true, "roleval_readonly", true),
                D("roleval_resource", btnJobBill, "roleval_enabled", false, "roleval_readonly", false))));
            int role = Id("SELECT role_id FROM an_role WHERE role_name = @p0", name);
            Assert.Single(Rows(SelectOperations.getRolesAsLut(), "role_id", role));
            var doc = Rows(SelectOperations.getRoleResourcesByRoleID(role), "resource_id", btnDoc).Single();
            Assert.True((bool)doc["is_enabled"]);
            // The role's resource list reports the stored enabled and readonly flags.
            Assert.True((bool)doc["is_readonly"]);

            string login = Uid("u");
            NewUser(false, login, "pw");
            // Moves the new user onto the role with a direct update.
            Scalar("UPDATE an_user SET usr_role = @p0 WHERE usr_username = @p1", role, login);
            var user = SelectOperations.getUserByCredentials(login, "pw");
            Assert.True(user.getResourceByName("btnDoc").IsEnabled);
            Assert.True(user.getResourceByName("btnDoc").IsReadonly);
            Assert.False(user.getResourceByName("btnJobBill").IsEnabled);
            // btnAdminUser has no value in this role, so it comes out disabled.
            Assert.False(user.getResourceByName("btnAdminUser").IsEnabled);

            // an update replaces the role's values
            InsertOperations.save_Role(D("role_id", role, "role_name", name + "x", "trcoper_user", Admin, "role_values", L(
                D("roleval_resource", btnDoc, "roleval_enabled", false, "roleval_readonly", false))));
            // Only the single new value is left, and the user's btnDoc right follows it at the
            // next login.
            Assert.Equal(1, Count("an_role_values WHERE roleval_role = @p0", role));
            Assert.Equal(name + "x", Rows(SelectOperations.getRolesAsLut(), "role_id", role).Single()["role_name"]);
            Assert.False(SelectOperations.getUserByCredentials(login, "pw").getResourceByName("btnDoc").IsEnabled);

            DeleteOperations.delete_Role(D("role_id", role, "trcoper_user", Admin));
            Assert.Equal(0, Count("an_role WHERE role_id = @p0", role));
            // Deleting the role removes its values as well.
            Assert.Equal(0, Count("an_role_values WHERE roleval_role = @p0", role));
        }

        [Fact]
        public void GroupIsSavedWithItsUsersReplacedOnUpdateAndDeleted()
        {
            int u1 = NewUser(), u2 = NewUser();
            string name = Uid("g");
            InsertOperations.save_Group(D("group_id", -1, "group_name", name, "trcoper_user", Admin,
                "users", L(D("grpusr_user", u1), D("grpusr_user", u2))));
            int group = Id("SELECT group_id FROM an_group WHERE group_name = @p0", name);
            Assert.Single(Rows(SelectOperations.getAllGroup(), "group_id", group));
            var details = SelectOperations.getGroupDetails(group);
            // Member ids come back as objects in no set order, so they are converted and sorted
            // before comparing.
            Assert.Equal(new[] { u1, u2 }, ((ArrayList)details["users"]).Cast<object>().Select(Convert.ToInt32).OrderBy(i => i));

            InsertOperations.save_Group(D("group_id", group, "group_name", name + "x", "trcoper_user", Admin,
                "users", L(D("grpusr_user", u2))));
            // The update leaves only u2, so u1 drops out of the group.
            details = SelectOperations.getGroupDetails(group);
            Assert.Equal(name + "x", details["group_name"]);
            Assert.Equal(new[] { u2 }, ((ArrayList)details["users"]).Cast<object>().Select(Convert.ToInt32));

            DeleteOperations.delete_Group(D("group_id", group, "trcoper_user", Admin));
            Assert.Empty(Rows(SelectOperations.getAllGroup(), "group_id", group));
            // Deleting the group removes its member rows as well.
            Assert.Equal(0, Count("an_group_user WHERE grpusr_group = @p0", group));
        }
    }
}
