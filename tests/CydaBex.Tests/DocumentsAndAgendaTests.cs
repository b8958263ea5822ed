/*
 * Checks document categories, general documents and agenda appointments end to end against the
 * database, through the Insert, Select and Delete operations and the static helpers imported from
 * Db. Each test creates rows with unique names from Uid and finds them again by filtering the
 * listed tables. At the end it deletes what it created. An id of -1 saves a new record, an
 * existing id updates it, and both paths are exercised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;
using CydaBex.Operations.Category.Delete;
using CydaBex.Operations.Category.Insert;
using CydaBex.Operations.Category.Select;
using static CydaBex.Tests.Db;

namespace CydaBex.Tests
{
    public class DocumentsAndAgendaTests
    {
        [Fact]
        public void CategoriesAndDocumentsAreSavedListedAndDeleted()
        {
            // The first document group is used, so the test needs at least one to exist.
            int group = Convert.ToInt32(SelectOperations.getDocGroup().Rows[0]["docg_id"]);
            string name = Uid("cat");
            InsertOperations.saveDocCat(D("doct_id", -1, "doct_group", group, "doct_name", name, "doct_type", "FASI", "trcoper_user", Admin));
            // A category saved as FASI must appear exactly once in the FASI list and never in the
            // CATEGORY list.
            DataRow cat = Rows(SelectOperations.getDocCat("FASI"), "doct_name", name).Single();
            Assert.Empty(Rows(SelectOperations.getDocCat("CATEGORY"), "doct_name", name));
            // The label joins the category name with its group's name in brackets, as name
            // [group].
            Assert.Equal(name + " [" + cat["docg_name"] + "]", cat["label"]);
            int category = (int)cat["doct_id"];
            // Saving with the id just read updates the row in place, so the renamed category is
            // found once, not as a second row.
            InsertOperations.saveDocCat(D("doct_id", category, "doct_group", group, "doct_name", name + "x", "doct_type", "FASI", "trcoper_user", Admin));
            Assert.Single(Rows(SelectOperations.getDocCat("FASI"), "doct_name", name + "x"));

            string path = "/docs/" + Uid("d") + ".pdf";
            // With doc_id -1 the document is new, and its unique path is what finds it again.
            InsertOperations.saveDoc(D("doc_id", -1, "doc_category", category, "doc_description", "Manuale", "doc_path", path, "trcoper_user", Admin));
            DataRow doc = Rows(SelectOperations.getDocuments(), "doc_path", path).Single();
            // The document list shows the category's current name, so the rename is visible
            // through it.
            Assert.Equal(name + "x", doc["doct_name"]);
            InsertOperations.saveDoc(D("doc_id", doc["doc_id"], "doc_category", category, "doc_description", "Manuale 2", "doc_path", path, "trcoper_user", Admin));
            Assert.Equal("Manuale 2", Rows(SelectOperations.getDocuments(), "doc_path", path).Single()["doc_description"]);

            // The document is deleted first, then the category it refers to through doc_category.
            DeleteOperations.deleteDocument(D("doc_id", doc["doc_id"], "trcoper_user", Admin));
            Assert.Empty(Rows(SelectOperations.getDocuments(), "doc_path", path));
            DeleteOperations.deleteCategory(D("doct_id", category, "trcoper_user", Admin));
            Assert.Empty(Rows(SelectOperations.getDocCat("FASI"), "doct_id", category));
        }

        [Fact]
        public void GeneralDocumentsAreSavedByTypeAndJob()
        {
            int job = NewJob();
            string content = "<d>" + Uid("x") + "</d>";
            // The same content is saved under OFF and under PLC_ plus the job id, so only the type
            // tells the two rows apart.
            InsertOperations.saveGeneralDoc(D("docg_id", -1, "docg_type", "OFF", "docg_content", content, "trcoper_user", Admin));
            InsertOperations.saveGeneralDoc(D("docg_id", -1, "docg_type", "PLC_" + job, "docg_content", content, "trcoper_user", Admin));
            int offer = (int)Rows(SelectOperations.getGeneralDocuments("OFF"), "docg_content", content).Single()["docg_id"];
            // Asking for another type must not return the OFF row.
            Assert.Empty(Rows(SelectOperations.getGeneralDocuments("VDR"), "docg_content", content));
            // getPLCJob returns the single row whose type carries this job id. getPLCAllJob lists
            // PLC rows but not the OFF one.
            int plc = (int)SelectOperations.getPLCJob(job).Rows.Cast<DataRow>().Single()["docg_id"];
            Assert.Single(Rows(SelectOperations.getPLCAllJob(), "docg_id", plc));
            Assert.Empty(Rows(SelectOperations.getPLCAllJob(), "docg_id", offer));

            // Saving with the existing id replaces the content rather than adding a row.
            InsertOperations.saveGeneralDoc(D("docg_id", offer, "docg_type", "OFF", "docg_content", "<d/>", "trcoper_user", Admin));
            Assert.Equal("<d/>", Rows(SelectOperations.getGeneralDocuments("OFF"), "docg_id", offer).Single()["docg_content"]);
            DeleteOperations.deleteGeneralDocument(D("docg_id", offer, "trcoper_user", Admin));
            Assert.Empty(Rows(SelectOperations.getGeneralDocuments("OFF"), "docg_id", offer));

            // an instrument sheet's rows are serialized entries joined by '§', inside the serialized document
            string observation = Uid("vedi §2");
            // The observation itself contains '§'. The final assertion therefore holds only if no
            // serialized entry carries a raw '§' for Split to cut on. Otherwise the split gives
            // more than two entries.
            string rows = string.Join("§", new[] { observation, "ok" }.Select(o => melnorel.MySerializer.Serialize(D("osservazioni", o))));
            string strum = melnorel.MySerializer.Serialize(D("docg_elabs", rows));
            InsertOperations.saveGeneralDoc(D("docg_id", -1, "docg_type", "STRUM", "docg_content", strum, "trcoper_user", Admin));
            // The row is found by its exact serialized content, then decoded to reach docg_elabs.
            var read = melnorel.MySerializer.Deserialize<Dictionary<string, object>>((string)Rows(SelectOperations.getGeneralDocuments("STRUM"), "docg_content", strum).Single()["docg_content"]);
            Assert.Equal(new[] { observation, "ok" }, ((string)read["docg_elabs"]).Split('§')
                .Select(r => melnorel.MySerializer.Deserialize<Dictionary<string, object>>(r)["osservazioni"]));
        }

        /// <summary>
        /// Builds a two-hour appointment in which owner is both ag_user and the operating user. id
        /// -1 inserts and an existing id updates. The three lists carry the linked users, jobs and
        /// cars.
        /// </summary>
        static Dictionary<string, object> Appointment(long id, int owner, DateTime from, string type, ArrayList users, ArrayList jobs, ArrayList autos) =>
            D("ag_id", id, "ag_timefrom", from, "ag_timeto", from.AddHours(2), "ag_title", "Riunione", "ag_notes", "", "ag_isallday", false,
              "ag_type", type, "ag_importance", "High", "ag_marker", null, "ag_user", owner, "trcoper_user", owner, "ag_recurrence", null,
              "agenda_user", users, "agenda_job", jobs, "agenda_auto", autos);

        /// <summary>
        /// Returns the item with that id, or null. SingleOrDefault throws if the id appears twice,
        /// so a duplicate fails the test.
        /// </summary>
        static Dictionary<string, object> Find(ArrayList items, long id) =>
            items.Cast<Dictionary<string, object>>().SingleOrDefault(a => Convert.ToInt64(a["ag_id"]) == id);

        [Fact]
        public void AppointmentsAreSavedWithUsersJobsAndCarsListedByUserAndDateAndDeleted()
        {
            int owner = NewUser(), guest = NewUser(), job = NewJob();
            string typeName = Uid("t");
            InsertOperations.insert_AgendaType(D("agtype_name", typeName, "agtype_color", "#FF0000FF", "trcoper_user", Admin));
            // The type is found again by its unique name. Its id is kept as a string and compared
            // as text later.
            string type = Rows(SelectOperations.getAgendaTypes(), "agtype_name", typeName).Single()["agtype_id"].ToString();
            string car = Uid("a");
            InsertOperations.insert_Auto(D("auto_name", car, "auto_notes", "", "auto_is_active", true, "auto_iscompany", true, "trcoper_user", Admin));
            // The car's id is read with a direct query by its unique name.
            int auto = Id("SELECT auto_id FROM tbl_auto WHERE auto_name = @p0", car);
            var from = new DateTime(2025, 4, 2, 9, 30, 0);

            // The guest and job are linked with their ids as strings. The owner is not in the user
            // list but must still see the appointment.
            long id = InsertOperations.save_Agenda(Appointment(-1, owner, from, type,
                L(D("agusr_user", guest.ToString())), L(D("agjob_job", job.ToString())), L()));
            Assert.True(id > 0);

            // The filter covers the single day of the appointment, for the guest.
            var filter = D("date_from", from.Date, "date_to", from.Date, "user_id", guest);
            var item = Find(SelectOperations.getAgendaByUserID(filter), id);
            Assert.NotNull(item);
            Assert.Equal(from, Convert.ToDateTime(item["ag_timefrom"]));
            Assert.Equal(from.AddHours(2), Convert.ToDateTime(item["ag_timeto"]));
            Assert.Equal(type, item["ag_type"].ToString());
            Assert.Equal(guest, Convert.ToInt32(((Dictionary<string, object>)((ArrayList)item["agenda_user"])[0])["agusr_user"]));
            Assert.Equal(job, Convert.ToInt32(((Dictionary<string, object>)((ArrayList)item["agenda_job"])[0])["agjob_job"]));
            Assert.NotNull(Find(SelectOperations.getAgendaByUserID(D("date_from", from.Date, "date_to", from.Date, "user_id", owner)), id));
            // A later date range and a brand-new user must both miss the appointment.
            Assert.Null(Find(SelectOperations.getAgendaByUserID(D("date_from", from.Date.AddDays(1), "date_to", from.Date.AddDays(3), "user_id", guest)), id));
            Assert.Null(Find(SelectOperations.getAgendaByUserID(D("date_from", from.Date, "date_to", from.Date, "user_id", NewUser())), id));
            Assert.Null(Find(SelectOperations.getAgendaAuto(), id));
            // a car booking belongs to the car agenda alone
            long carBooking = InsertOperations.save_Agenda(Appointment(-1, owner, from, type, L(), L(), L(D("agauto_auto", auto.ToString()))));
            Assert.Null(Find(SelectOperations.getAgendaByUserID(D("date_from", from.Date, "date_to", from.Date, "user_id", owner)), carBooking));
            var booked = Find(SelectOperations.getAgendaAuto(), carBooking);
            // agauto_auto_dummy holds the car's name, which ties the booking back to the car
            // created above.
            Assert.Equal(car, ((Dictionary<string, object>)((ArrayList)booked["agenda_auto"])[0])["agauto_auto_dummy"]);

            // an update replaces the links
            Assert.Equal(id, InsertOperations.save_Agenda(Appointment(id, owner, from.AddDays(1), type, L(), L(), L())));
            // The update moved the appointment one day on and dropped the guest. The original
            // filter misses it, while the owner finds it on the new day.
            Assert.Null(Find(SelectOperations.getAgendaByUserID(filter), id));
            Assert.NotNull(Find(SelectOperations.getAgendaByUserID(D("date_from", from.Date.AddDays(1), "date_to", from.Date.AddDays(1), "user_id", owner)), id));

            DeleteOperations.delete_Agenda(D("ag_id", id, "trcoper_user", owner));
            DeleteOperations.delete_Agenda(D("ag_id", carBooking, "trcoper_user", owner));
            // Both appointments must be gone from tbl_agenda after their deletes.
            Assert.Equal(0, Count("tbl_agenda WHERE ag_id IN (@p0, @p1)", id, carBooking));
        }
    }
}
