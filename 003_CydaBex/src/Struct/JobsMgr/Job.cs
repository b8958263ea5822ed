/*
 * Holds the figures of one job as nullable decimals, plus three DataTables for employee and
 * associate prospectuses and bills. Callers fill every value through the properties, which store
 * and return it unchanged; the class computes nothing on assignment. convertToDictionary turns the
 * decimals into formatted values keyed by field name, using Utils.getFormattedNumber with the
 * argument "€". It also adds three sums derived from them. The DataTables are not part of that
 * dictionary and are read only through their properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CydaBex.Utility;

namespace CydaBex.Struct.JobsMgr
{
    /// <summary>
    /// Instances keep no rule between fields: a total such as total_charge is whatever the caller
    /// stored and is not checked against its parts.
    /// </summary>
    public class Job
    {

        #region instance fields
        /// <summary>
        /// The only non-numeric scalar; it goes into the dictionary as is, without formatting.
        /// </summary>
        private String job_name;

        /// <summary>
        /// A null in any of these decimal fields means the value was not set; it is still passed to
        /// Utils.getFormattedNumber, and it makes each sum in convertToDictionary that uses it
        /// null.
        /// </summary>
        private Nullable<decimal> job_amount;

        private Nullable<decimal> job_cash_previdential;

        private Nullable<decimal> job_cash_previdential_value;

        private Nullable<decimal> job_external_amount;

        private Nullable<decimal> job_general_payrate;

        private Nullable<decimal> vat_value;

        private Nullable<decimal> vat_taxable;

        private Nullable<decimal> job_cash_previdential_external;

        private Nullable<decimal> job_cash_previdential_external_value;

        private Nullable<decimal> taxable_job_card;

        private Nullable<decimal> vat_receipt;

        private Nullable<decimal> total_bill;

        private Nullable<decimal> deduction;

        private Nullable<decimal> associates_charge;

        private Nullable<decimal> tot_employees_costs;

        private Nullable<decimal> sea_auto_charge;

        private Nullable<decimal> total_charge;

        private Nullable<decimal> associate_available_amount;

        private Nullable<decimal> acquisition_charge_associates;

        private Nullable<decimal> acquisition_dravirio;

        private Nullable<decimal> sum_work_hours;

        private Nullable<decimal> avg_hour_remuneration;

        private Nullable<decimal> residual_management;

        private Nullable<decimal> cost_auto_company;

        private Nullable<decimal> cost_auto_private; 

        /// <summary>
        /// Row-level details kept beside the totals; nothing in this class reads or checks their
        /// columns.
        /// </summary>
        private DataTable employees_prospectus;

        private DataTable associate_prospectus;

        private DataTable bills;
        #endregion

        #region public methods

        /// <summary>
        /// Builds a new dictionary on each call, so changing it does not affect the Job. Keys are
        /// the lower-case field names, each added once with Add, which would throw if a key
        /// repeated. All values except job_name come from Utils.getFormattedNumber.
        /// </summary>
        public Dictionary<String, Object> convertToDictionary()
        {
            Dictionary<String, Object> dict = new Dictionary<String, Object>();

            dict.Add("job_name", job_name);
            // Every decimal gets the same "€" argument, sum_work_hours and avg_hour_remuneration
            // included, so the hour figures get the same formatting as the money fields.
            dict.Add("job_amount", Utils.getFormattedNumber(job_amount, "€"));
            dict.Add("job_cash_previdential", Utils.getFormattedNumber(job_cash_previdential, "€"));
            dict.Add("job_cash_previdential_value", Utils.getFormattedNumber(job_cash_previdential_value, "€"));
            dict.Add("job_external_amount", Utils.getFormattedNumber(job_external_amount, "€"));
            dict.Add("job_general_payrate", Utils.getFormattedNumber(job_general_payrate, "€"));
            dict.Add("vat_value", Utils.getFormattedNumber(vat_value, "€"));
            dict.Add("vat_taxable", Utils.getFormattedNumber(vat_taxable, "€"));
            dict.Add("job_cash_previdential_external", Utils.getFormattedNumber(job_cash_previdential_external, "€"));
            dict.Add("job_cash_previdential_external_value", Utils.getFormattedNumber(job_cash_previdential_external_value, "€"));
            dict.Add("taxable_job_card", Utils.getFormattedNumber(taxable_job_card, "€"));
            dict.Add("vat_receipt", Utils.getFormattedNumber(vat_receipt, "€"));
            dict.Add("total_bill", Utils.getFormattedNumber(total_bill, "€"));
            dict.Add("deduction", Utils.getFormattedNumber(deduction, "€"));
            dict.Add("associates_charge", Utils.getFormattedNumber(associates_charge, "€"));
            dict.Add("tot_employees_costs", Utils.getFormattedNumber(tot_employees_costs, "€"));
            dict.Add("sea_auto_charge", Utils.getFormattedNumber(sea_auto_charge, "€"));
            dict.Add("total_charge", Utils.getFormattedNumber(total_charge, "€"));
            dict.Add("associate_available_amount", Utils.getFormattedNumber(associate_available_amount, "€"));
            dict.Add("acquisition_charge_associates", Utils.getFormattedNumber(acquisition_charge_associates, "€"));
            dict.Add("acquisition_dravirio", Utils.getFormattedNumber(acquisition_dravirio, "€"));
            dict.Add("sum_work_hours", Utils.getFormattedNumber(sum_work_hours, "€"));
            dict.Add("avg_hour_remuneration", Utils.getFormattedNumber(avg_hour_remuneration, "€"));
            dict.Add("residual_management", Utils.getFormattedNumber(residual_management, "€"));
            dict.Add("cost_auto_company", Utils.getFormattedNumber(cost_auto_company, "€"));
            dict.Add("cost_auto_private", Utils.getFormattedNumber(cost_auto_private, "€"));

            // Lifted nullable addition: the result is null if either operand is null; otherwise,
            // e.g., an external value of 20 plus an external amount of 100 gives 120, which is
            // then formatted like the stored fields.
            dict.Add("external_cash_previdential", Utils.getFormattedNumber(job_cash_previdential_external_value + job_external_amount, "€"));
            // This sum is null unless both deduction and acquisition_dravirio are set.
            dict.Add("withdrawal_acquisition", Utils.getFormattedNumber(deduction + acquisition_dravirio, "€"));
            // Adds three nullable values, so any one unset makes the whole total null: residual 50
            // + deduction 10 + acquisition 5 gives 65, but a missing deduction gives null.
            dict.Add("tot_in_cash", Utils.getFormattedNumber(residual_management + deduction + acquisition_dravirio, "€"));
            

            // The dictionary holds 29 entries: job_name, the 25 decimal fields and the three
            // derived sums; the three DataTables are left out.
            return dict;
        }
        #endregion

        #region Accessors and Mutators
        /// <summary>
        /// The properties are plain pass-throughs with no validation; a null set here yields a null
        /// in the dictionary and in every sum it joins.
        /// </summary>
        public String Job_name
        {
            get { return job_name; }
            set { job_name = value; }
        }

        public Nullable<decimal> Job_amount
        {
            get { return job_amount; }
            set { job_amount = value; }
        }


        public Nullable<decimal> Job_cash_previdential
        {
            get { return job_cash_previdential; }
            set { job_cash_previdential = value; }
        }

        public Nullable<decimal> Job_cash_previdential_value
        {
            get { return job_cash_previdential_value; }
            set { job_cash_previdential_value = value; }
        }

        public Nullable<decimal> Job_external_amount
        {
            get { return job_external_amount; }
            set { job_external_amount = value; }
        }

        public Nullable<decimal> Job_general_payrate
        {
            get { return job_general_payrate; }
            set { job_general_payrate = value; }
        }

        public Nullable<decimal> Vat_value
        {
            get { return vat_value; }
            set { vat_value = value; }
        }

        public Nullable<decimal> Vat_taxable
        {
            get { return vat_taxable; }
            set { vat_taxable = value; }
        }

        public Nullable<decimal> Job_cash_previdential_external
        {
            get { return job_cash_previdential_external; }
            set { job_cash_previdential_external = value; }
        }

        /// <summary>
        /// Together with Job_external_amount this forms external_cash_previdential; both must be
        /// set for that sum to be non-null.
        /// </summary>
        public Nullable<decimal> Job_cash_previdential_external_value
        {
            get { return job_cash_previdential_external_value; }
            set { job_cash_previdential_external_value = value; }
        }

        public Nullable<decimal> Taxable_job_card
        {
            get { return taxable_job_card; }
            set { taxable_job_card = value; }
        }

        public Nullable<decimal> Vat_receipt
        {
            get { return vat_receipt; }
            set { vat_receipt = value; }
        }

        public Nullable<decimal> Total_bill
        {
            get { return total_bill; }
            set { total_bill = value; }
        }

        public Nullable<decimal> Deduction
        {
            get { return deduction; }
            set { deduction = value; }
        }

        public Nullable<decimal> Associate_available_amount
        {
            get { return associate_available_amount; }
            set { associate_available_amount = value; }
        }

        /// <summary>
        /// Returns the stored DataTable reference itself, so a caller that changes its rows changes
        /// what this Job holds.
        /// </summary>
        public DataTable Employees_prospectus
        {
            get { return employees_prospectus; }
            set { employees_prospectus = value; }
        }

        public DataTable Associate_prospectus
        {
            get { return associate_prospectus; }
            set { associate_prospectus = value; }
        }

        public Nullable<decimal> Associates_charge
        {
            get { return associates_charge; }
            set { associates_charge = value; }
        }

        public Nullable<decimal> Tot_employees_costs
        {
            get { return tot_employees_costs; }
            set { tot_employees_costs = value; }
        }

        public Nullable<decimal> Sea_auto_charge
        {
            get { return sea_auto_charge; }
            set { sea_auto_charge = value; }
        }

        public Nullable<decimal> Total_charge
        {
            get { return total_charge; }
            set { total_charge = value; }
        }

        public Nullable<decimal> Acquisition_charge_associates
        {
            get { return acquisition_charge_associates; }
            set { acquisition_charge_associates = value; }
        }

        /// <summary>
        /// One of the three operands of tot_in_cash and one of the two of withdrawal_acquisition in
        /// convertToDictionary.
        /// </summary>
        public Nullable<decimal> Acquisition_dravirio
        {
            get { return acquisition_dravirio; }
            set { acquisition_dravirio = value; }
        }

        /// <summary>
        /// Among the derived sums this feeds only tot_in_cash; leaving it null blanks that total
        /// even when deduction and acquisition are set.
        /// </summary>
        public Nullable<decimal> Residual_management
        {
            get { return residual_management; }
            set { residual_management = value; }
        }

        public Nullable<decimal> Sum_work_hours
        {
            get { return sum_work_hours; }
            set { sum_work_hours = value; }
        }

        public Nullable<decimal> Avg_hour_remuneration
        {
            get { return avg_hour_remuneration; }
            set { avg_hour_remuneration = value; }
        }

        public Nullable<decimal> Cost_auto_company
        {
            get { return cost_auto_company; }
            set { cost_auto_company = value; }
        }

        public Nullable<decimal> Cost_auto_private
        {
            get { return cost_auto_private; }
            set { cost_auto_private = value; }
        }

        /// <summary>
        /// The bills table, like the two prospectus tables, is reachable only through its property
        /// and is never formatted by convertToDictionary.
        /// </summary>
        public DataTable Bills
        {
            get { return bills; }
            set { bills = value; }
        }

        #endregion

    }
}
