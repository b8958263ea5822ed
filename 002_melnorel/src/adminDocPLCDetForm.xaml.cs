/*
 * Dialog that creates or edits a general document tied to job idJob and keeps its choices in a
 * serialized dictionary. setData fills the phase, activity and output combos from document
 * categories, and both supplier combos from the suppliers listed in the job's content. It fills
 * docg_red from the job's workers plus associates, and docg_val and docg_ver from associates
 * alone. setFields then restores the saved selections from dr. Saving writes the selected ids and
 * dates back under the same keys and stores the record with type PLC_ plus the job id. Closing
 * after a save attempt refreshes the adminDocPLCDett page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace melnorel
{
    public partial class adminDocPLCDetForm : Window
    {
        /// <summary>
        /// True for a new record: setFields leaves the defaults from setData, and the record is
        /// saved with docg_id -1.
        /// </summary>
        public bool isNew = false;
        public bool toModify = false;
        /// <summary>
        /// Job whose details feed the combos and whose id forms docg_type; it must be set before
        /// the window loads.
        /// </summary>
        public int idJob = 0;
        /// <summary>
        /// Existing document row, read for docg_content and docg_id only when isNew is false.
        /// </summary>
        public DataRow dr = null;
    
        public adminDocPLCDetForm()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setData();
            setFields();
            btnSave.Content = Utils.phrases[(long)Utils.Phr.SAVE];
            btnUndo.Content = Utils.phrases[(long)Utils.Phr.UNDO];
            lblDetails.Content = Utils.phrases[(long)Utils.Phr.CARDDETAIL];
            // Saving is disabled when the user's btnDocVda resource is read-only.
            btnSave.IsEnabled = !Utils.user.getResourceByName("btnDocVda").IsReadonly;
        }

        /// <summary>
        /// Gets the reporting users from a list of users obtained from db.
        /// </summary>
        /// <param name="workers">The list of users (in this case the list of worker from the selected job)</param>
        /// <returns>DataTable with the reporting users</returns>
        private DataTable getRedattoDb(DataTable workers)
        {
            // Clone copies only the schema of Utils.users, so the new table has the same columns
            // and no rows.
            DataTable dt = Utils.users.Clone();
            dt.Rows.Clear();
            // Each user is added once if its usr_id is among the workers (break stops at the first
            // match), and once more if usr_associate is true. An associate who also works on the
            // job therefore appears twice, while a non-associate who is not a worker is left out.
            foreach (DataRow dr in Utils.users.Rows)
            {
                foreach (DataRow dr_ in workers.Rows)
                {
                    if (Convert.ToInt32(dr_["usr_id"]) == Convert.ToInt32(dr["usr_id"]))
                    {
                        DataRow drc = dt.NewRow();
                        drc["usr_id"] = dr["usr_id"];
                        drc["usr_name"] = dr["usr_name"];
                        drc["usr_surname"] = dr["usr_surname"];
                        drc["usr_associate"] = dr["usr_associate"];
                        dt.Rows.Add(drc);
                        break;
                    }
                }
                if (Convert.ToBoolean(dr["usr_associate"]))
                {
                    DataRow drc = dt.NewRow();
                    drc["usr_id"] = dr["usr_id"];
                    drc["usr_name"] = dr["usr_name"];
                    drc["usr_surname"] = dr["usr_surname"];
                    drc["usr_associate"] = dr["usr_associate"];
                    dt.Rows.Add(drc);
                }
            }
            // The label column is added after the rows, so each row starts with DBNull and is
            // filled below. For example, name "A" and surname "B" give "A B"; Convert.ToString
            // turns a DBNull part into an empty string.
            dt.Columns.Add("usr_label", typeof(string));
            foreach (DataRow dr__ in dt.Rows)
                dr__["usr_label"] = Convert.ToString(dr__["usr_name"]) + " " + Convert.ToString(dr__["usr_surname"]);
            return dt;
        }

        /// <summary>
        /// Gets associated users from db.
        /// </summary>
        /// <returns>DataTable with the list of associated users</returns>
        private DataTable getSoci()
        {
            DataTable dt = Utils.users.Clone();
            dt.Rows.Clear();
            // A row is built for every user but added only for associates; rows built for other
            // users are never added to the table.
            foreach (DataRow dr in Utils.users.Rows)
            {
                DataRow drc = dt.NewRow();
                drc["usr_id"] = dr["usr_id"];
                drc["usr_name"] = dr["usr_name"];
                drc["usr_surname"] = dr["usr_surname"];
                drc["usr_associate"] = dr["usr_associate"];
                if (Convert.ToBoolean(dr["usr_associate"]))
                {
                    dt.Rows.Add(drc);
                }
            }
            dt.Columns.Add("usr_label", typeof(string));
            foreach (DataRow dr in dt.Rows)
                dr["usr_label"] = Convert.ToString(dr["usr_name"]) + " " + Convert.ToString(dr["usr_surname"]);
            return dt;
        }

        /// <summary>
        /// Gets the list of suppliers from db.
        /// </summary>
        /// <param name="workers">The list of suppliers found on db based on an id list</param>
        /// <returns>DataTable of suppliers</returns>
        private DataTable getForn(DataTable workers)
        {
            // Keeps the suppliers whose sup_id appears in the given table, which must therefore
            // have a sup_id column; each match is added once thanks to the break.
            DataTable dt = Utils.suppliers.Clone();
            dt.Rows.Clear();
            foreach (DataRow dr in Utils.suppliers.Rows)
            {
                foreach (DataRow dr_ in workers.Rows)
                {
                    if (Convert.ToInt32(dr_["sup_id"]) == Convert.ToInt32(dr["sup_id"]))
                    {
                        DataRow drc = dt.NewRow();
                        drc["sup_id"] = dr["sup_id"];
                        drc["sup_name"] = dr["sup_name"];
                        dt.Rows.Add(drc);
                        break;
                    }

                }
            }
            return dt;
        }

        /// <summary>
        /// Sets the data of the form.
        /// </summary>
        private void setData()
        {
            // Called before Utils.suppliers and Utils.users are cloned and read below.
            Utils.getSuppliers();
            Utils.getUsers();
            // Empty table with the supplier schema, filled only with the suppliers that the job's
            // content lists.
            DataTable sup = Utils.suppliers.Clone();
            Dictionary<string, object> dict = Utils.getJobDetails(idJob);
            DataTable workers = (DataTable)dict["worker"];
            Dictionary<string, object> dict_content = new Dictionary<string, object>();
            // A job without content leaves dict_content empty, so job_forn defaults to "", the
            // split yields one empty piece, and no supplier is offered.
            if (!(dict["job_content"] is DBNull))
                dict_content = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(dict["job_content"]));
            string job_forn = UtilsMisc.GetValueDict(dict_content, "job_forn", "");
            // job_forn holds serialized dictionaries joined by '§'. Empty pieces, such as the one
            // after a trailing separator, are skipped, and each other piece becomes one row with
            // sup_id and sup_name.
            foreach (string v in job_forn.Split('§'))
            {
                if (v == "") continue;
                Dictionary<string, object> content = MySerializer.Deserialize<Dictionary<string, object>>(v);
                DataRow drc = sup.NewRow();
                drc["sup_id"] = content["sup_id"];
                drc["sup_name"] = content["sup_name"];
                sup.Rows.Add(drc);
            }
            // Default dates of today and tomorrow; setFields overwrites them for an existing
            // record.
            docg_date_start.SelectedDate = DateTime.Today;
            docg_date_end.SelectedDate = DateTime.Today.AddDays(1);
            // fill fase
            docg_fase.Items.Clear();
            
            {
                // The nested braces below only scope the local tables; every combo is filled in
                // sequence.
                DataTable dt_fase = Utils.getDocCat("FASI");

                docg_fase.ItemsSource = ((IListSource)dt_fase).GetList();
                docg_fase.DisplayMemberPath = "doct_name";
                docg_fase.SelectedValuePath = "doct_id";

                docg_act.Items.Clear();

                {
                    DataTable dt_act = Utils.getDocCat("ATTIVITA");

                    docg_act.ItemsSource = ((IListSource)dt_act).GetList();
                    docg_act.DisplayMemberPath = "doct_name";
                    docg_act.SelectedValuePath = "doct_id";

                    docg_output.Items.Clear();

                    {
                        DataTable dt_output = Utils.getDocCat("OUTPUT");

                        docg_output.ItemsSource = ((IListSource)dt_output).GetList();
                        docg_output.DisplayMemberPath = "doct_name";
                        docg_output.SelectedValuePath = "doct_id";

                        {
                            // docg_cons and docg_forn both list the job's suppliers from the same
                            // table.
                            DataTable dt_cons = sup;
                            docg_cons.ItemsSource = ((IListSource)dt_cons).GetList();
                            docg_cons.DisplayMemberPath = "sup_name";
                            docg_cons.SelectedValuePath = "sup_id";

                            docg_forn.ItemsSource = ((IListSource)dt_cons).GetList();
                            docg_forn.DisplayMemberPath = "sup_name";
                            docg_forn.SelectedValuePath = "sup_id";

                            {
                                // docg_red offers the job's workers plus all associates, built by
                                // getRedattoDb.
                                DataTable dt_red = getRedattoDb(workers);
                                docg_red.ItemsSource = ((IListSource)dt_red).GetList();
                                docg_red.DisplayMemberPath = "usr_label";
                                docg_red.SelectedValuePath = "usr_id";

                                {
                                    // docg_val and docg_ver share the associates table from
                                    // getSoci.
                                    DataTable dt_val = getSoci();
                                    docg_val.ItemsSource = ((IListSource)dt_val).GetList();
                                    docg_val.DisplayMemberPath = "usr_label";
                                    docg_val.SelectedValuePath = "usr_id";

                                    docg_ver.ItemsSource = ((IListSource)dt_val).GetList();
                                    docg_ver.DisplayMemberPath = "usr_label";
                                    docg_ver.SelectedValuePath = "usr_id";
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Sets the fields on the form.
        /// </summary>
        private void setFields()
        {
            if(!isNew)
            {
                Dictionary<string, object> content = new Dictionary<string, object>();
                // A row with no stored content leaves the dictionary empty, so every lookup below
                // falls back to its default.
                if (!(dr["docg_content"] is DBNull))
                    content = MySerializer.Deserialize<Dictionary<string, object>>(Convert.ToString(dr["docg_content"]));
                // Each selection is restored only when the stored id differs from the "-1"
                // default, so a missing key leaves that combo unselected.
                if (Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_fase", "-1")) != -1)
                    docg_fase.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_fase", "-1"));
                if (Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_act", "-1")) != -1)
                    docg_act.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_act", "-1"));
                if (Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_output", "-1")) != -1)
                    docg_output.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_output", "-1"));
                if (Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_cons", "-1")) != -1)
                    docg_cons.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_cons", "-1"));
                if (Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_forn", "-1")) != -1)
                    docg_forn.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_forn", "-1"));
                if (Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_red", "-1")) != -1)
                    docg_red.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_red", "-1"));
                if (Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_val", "-1")) != -1)
                    docg_val.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_val", "-1"));
                if (Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_ver", "-1")) != -1)
                    docg_ver.SelectedValue = Convert.ToInt32(UtilsMisc.GetValueDict(content, "docg_ver", "-1"));
                // The dates are read without a default and always overwrite the ones set in
                // setData.
                docg_date_start.SelectedDate = Convert.ToDateTime(UtilsMisc.GetValueDict(content, "docg_date_start"));
                docg_date_end.SelectedDate = Convert.ToDateTime(UtilsMisc.GetValueDict(content, "docg_date_end"));
            }
        }

        /// <summary>
        /// Checks data in the form.
        /// </summary>
        /// <returns>Any error</returns>
        private string checkData()
        {
            // An empty string means valid. The activity is checked only when a phase is chosen,
            // because of the else, so at most one message comes back per attempt.
            string errors = "";

		if (docg_fase.SelectedItem == null)
		    errors += "Fase: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";  
            else if (docg_act.SelectedItem == null)
		    errors += "Attività: " + Utils.phrases[(int)Enums.phrasesList.missed_field] + "\r\n";                 
	
            return errors;
        }

        /// <summary>
        /// The procedure to save the data.
        /// </summary>
        private void proceedToSave()
        {
            Dictionary<string, object> actions = new Dictionary<string, object>();
            Dictionary<string, object> content = new Dictionary<string, object>();
            // An existing record keeps its docg_id; -1 is sent for a new one.
            if (!isNew)
                actions.Add("docg_id", dr["docg_id"]);
            else actions.Add("docg_id", -1);
            // The type ties the document to its job; for example, idJob 42 gives "PLC_42".
            actions.Add("docg_type", "PLC_" + idJob);         
            // The keys written here are the ones setFields reads back, so renaming one breaks
            // restoring that field. SelectedValue is null for any combo left empty.
            content["docg_fase"] = docg_fase.SelectedValue;
            content["docg_act"] = docg_act.SelectedValue;
            content["docg_output"] = docg_output.SelectedValue;
            content["docg_cons"] = docg_cons.SelectedValue;
            content["docg_forn"] = docg_forn.SelectedValue;
            content["docg_red"] = docg_red.SelectedValue;
            content["docg_val"] = docg_val.SelectedValue;
            content["docg_ver"] = docg_ver.SelectedValue;
            content["docg_date_start"] = docg_date_start.SelectedDate;
            content["docg_date_end"] = docg_date_end.SelectedDate;     
	    // The whole content dictionary is stored as one serialized string in docg_content.
	    actions.Add("docg_content", MySerializer.Serialize(content));
            actions.Add("trcoper_user", Utils.user.Id);
                   
            
            // The window closes only when Utils.saveGeneralDoc reports success; otherwise it stays
            // open with its values.
            if (Utils.saveGeneralDoc(actions))
                Close();       
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before validation, so a later close through imgClose still refreshes
            // the parent page.
            toModify = true;
            if (UtilsMisc.checkSavedData(checkData))
                proceedToSave();
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            toModify = false;
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (toModify)
            {
                // The cast assumes UtilsSession.m_cp shows an adminDocPLCDett page; other content
                // throws InvalidCastException.
                adminDocPLCDett page = (adminDocPLCDett)UtilsSession.m_cp.Content;
                page.updateData();
            }
        }

        private void btnAddVoice_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnRemoveVoice_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
