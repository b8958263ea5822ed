/*
 * Shows a job report grid filtered by a date range: the pickers' dates go to
 * Utils.getJobQuoteReport, and the returned DataTable is bound to the grid. setFields then
 * relabels and colours the columns by position. A session flag keyed by the pane name makes
 * initData run only on the first load. The public methods let callers refresh, regroup, fit or
 * export the same grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Microsoft.Win32;
using Infragistics.Windows.Editors;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls;
using System.Data;
using System.Data.SqlClient;
using Infragistics.Windows.DataPresenter;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminJobQuoteReport.xaml
    /// </summary>
    public partial class adminJobQuoteReport : UserControl
    {
        public adminJobQuoteReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// initData sets this flag at its end, so later Loaded events keep the user's dates and
        /// data instead of resetting them.
        /// </summary>
        private void admin_Loaded(object sender, RoutedEventArgs e)
        {
            if (!UtilsSession.existPaneLoaded("cpJobQuoteReport" + UtilsMisc.m_separator))
            {
                initData();
            }
        }

        private void initData()
        {
 
            lblTitle.Content = "Prospetto commesse";
            // The default range runs from January 1 of the current year to today, e.g. 1 Jan to 15
            // Mar when today is 15 Mar.
            timefrom.SelectedDate = new DateTime(DateTime.Today.Year,1,1);
            timeto.SelectedDate = DateTime.Today;
            // The grid must be bound before setFitMode, so the fit is applied to the loaded
            // columns.
            updateData();
            setFitMode();
            UtilsSession.setCpLoaded("cpJobQuoteReport" + UtilsMisc.m_separator, true);
        }

        public void updateData()
        {
            // The pickers' SelectedDate values are passed as they stand, so an empty picker sends
            // a null date.
            Dictionary<String, Object> param = new Dictionary<string, object>();
            param.Add("date_from", timefrom.SelectedDate);
            param.Add("date_to", timeto.SelectedDate);
            

            // Clearing the layouts and the data source first makes the grid build a new field
            // layout from the new table's columns. setFields relies on that layout being
            // FieldLayouts[0].
            dgrData.FieldLayouts.Clear();
            dgrData.DataSource = null;
            DataTable dtank = Utils.getJobQuoteReport(param);
            dgrData.DataSource = dtank.DefaultView;
            setFields();

        }

        private void setFields()
        {

            // Labels and visibility are matched by column name; the colour bands below go by
            // position.
            UtilsMisc.hideColumns(dgrData, "job_id");
            UtilsMisc.setLabel(dgrData, "job_code", "Codice");
            UtilsMisc.setLabel(dgrData, "job_code_year", "Anno");
            UtilsMisc.setLabel(dgrData, "job_user_reference_dummy", "Socio referente");
            UtilsMisc.setLabel(dgrData, "job_description", "Nome commessa");

            UtilsMisc.setLabel(dgrData, "deduction", "Prelievo spese");
            UtilsMisc.setLabel(dgrData, "residual_management", "Residuo di gestione");

            // All three header styles derive from the Office2k7Blue label theme. Each uses one
            // colour for the highlight and the background (a gradient whose start and end colours
            // match) and white text. Here that colour is blue, then orange, then red.
            Style style1 = new Style(typeof(LabelPresenter));
            style1.BasedOn = Infragistics.Windows.Themes.DataPresenterResourceSet<Infragistics.Windows.Themes.DataPresenterOffice2k7Blue.Locator>.LabelPresenter;
            Setter setterLabelHighlight1 = new Setter(LabelPresenter.LabelHighlightProperty,
            new LinearGradientBrush(Colors.DodgerBlue, Colors.DodgerBlue, 0));
            style1.Setters.Add(setterLabelHighlight1);
            Setter setterBackground1 = new Setter(Control.BackgroundProperty, new LinearGradientBrush(Colors.DodgerBlue, Colors.DodgerBlue, 0));
            style1.Setters.Add(setterBackground1);
            Setter setterForeground1 = new Setter(Control.ForegroundProperty, new LinearGradientBrush(Colors.White, Colors.White, 0));
            style1.Setters.Add(setterForeground1);

            Style style2 = new Style(typeof(LabelPresenter));
            style2.BasedOn = Infragistics.Windows.Themes.DataPresenterResourceSet<Infragistics.Windows.Themes.DataPresenterOffice2k7Blue.Locator>.LabelPresenter;
            setterLabelHighlight1 = new Setter(LabelPresenter.LabelHighlightProperty, new LinearGradientBrush(Colors.Orange, Colors.Orange, 0));
            style2.Setters.Add(setterLabelHighlight1);
            setterBackground1 = new Setter(Control.BackgroundProperty, new LinearGradientBrush(Colors.Orange, Colors.Orange, 0));
            style2.Setters.Add(setterBackground1);
            setterForeground1 = new Setter(Control.ForegroundProperty, new LinearGradientBrush(Colors.White, Colors.White, 0));
            style2.Setters.Add(setterForeground1);

            Style style3 = new Style(typeof(LabelPresenter));
            style3.BasedOn = Infragistics.Windows.Themes.DataPresenterResourceSet<Infragistics.Windows.Themes.DataPresenterOffice2k7Blue.Locator>.LabelPresenter;
            setterLabelHighlight1 = new Setter(LabelPresenter.LabelHighlightProperty, new LinearGradientBrush(Colors.Red, Colors.Red, 0));
            style3.Setters.Add(setterLabelHighlight1);
            setterBackground1 = new Setter(Control.BackgroundProperty, new LinearGradientBrush(Colors.Red,Colors.Red, 0));
            style3.Setters.Add(setterBackground1);
            setterForeground1 = new Setter(Control.ForegroundProperty, new LinearGradientBrush(Colors.White, Colors.White, 0));
            style3.Setters.Add(setterForeground1);

            // With offset 2, styling starts at field 7 and runs in nine-column groups. Fields 7–9
            // are orange, 10–12 red and 13–15 blue. The next group starts at 16, e.g. field 16 is
            // orange and field 22 is blue. Fields 7 to 42 are covered, and fields past 42 keep the
            // default header.
            int offset = 2;
            for (int i = (5 + offset); i < dgrData.FieldLayouts[0].Fields.Count; i++)
            {
                if ((i >= 5 + offset && i <= 7 + offset) ||
                    (i >= 14 + offset && i <= 16 + offset) ||
                    (i >= 23 + offset && i <= 25 + offset) ||
                     (i >= 32 + offset && i <= 34 + offset)
                    )
                {
                    dgrData.FieldLayouts[0].Fields[i].Settings.LabelPresenterStyle = style2;
                }

                if ((i >= 8 + offset && i <= 10 + offset) ||
                    (i >= 17 + offset && i <= 19 + offset) ||
                    (i >= 26 + offset && i <= 28 + offset) ||
                     (i >= 35 + offset && i <= 37 + offset)
                    )
                {
                    dgrData.FieldLayouts[0].Fields[i].Settings.LabelPresenterStyle = style3;
                }

                if ((i >= 11 + offset && i <= 13 + offset) ||
                    (i >= 20 + offset && i <= 22 + offset) ||
                    (i >= 29 + offset && i <= 31 + offset) ||
                     (i >= 38 + offset && i <= 40 + offset)
                    )
                {
                    dgrData.FieldLayouts[0].Fields[i].Settings.LabelPresenterStyle = style1;
                }
            }

            // Summaries are enabled for every field, with the UI type and display area set by
            // casting numeric values to the enums.
            dgrData.FieldSettings.AllowSummaries = true;
            dgrData.FieldSettings.SummaryUIType = (SummaryUIType)3;
            dgrData.FieldSettings.SummaryDisplayArea = (SummaryDisplayAreas)66;
            dgrData.UpdateLayout();
            
        }

        /// <summary>
        /// Each of these public methods passes this grid to a shared UtilsMisc helper.
        /// </summary>
        public void setFlatTable()
        {
            UtilsMisc.setFlatTable(dgrData);

        }


        public void setFreeGroup()
        {
            UtilsMisc.setFreeGroup(dgrData);

        }

        public void exportExcel()
        {
            UtilsMisc.exportExcel(dgrData);
        }

        public void setFitMode()
        {
            UtilsMisc.setFitMode(dgrData);
        }

        private void usr_BorderDetails1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void user1_Unloaded(object sender, RoutedEventArgs e)
        {
            // Marking Unloaded handled stops the routed event from travelling further up the tree.
            e.Handled = true;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // The query is rerun with whatever the date pickers hold now.
            updateData();
        }


    }
}
