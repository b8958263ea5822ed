/*
 * Checks sale bills end to end: saving with voice rows, numbering per type and year, listing by
 * type, the job's remaining amount, print parameters, report headers, update and delete. Bill
 * builds the save dictionary around a fixed date, using the customer and VAT of the given job.
 * Save returns the id left in that dictionary after saving. The tests treat type 1 as pro-forma
 * and type 2 as a credit note.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;
using CydaBex.Operations.Category.Delete;
using CydaBex.Operations.Category.Insert;
using CydaBex.Operations.Category.Report;
using CydaBex.Operations.Category.Select;
using static CydaBex.Tests.Db;

namespace CydaBex.Tests
{
    public class SaleBillsTests
    {
        static readonly DateTime Day = new DateTime(2025, 9, 15);

        /// <summary>The dictionary adminSaleBillDet sends; the voices come from the voice table as the window fills it.</summary>
        public static Dictionary<string, object> Bill(int id, int job, string number, int type, params decimal[] prices)
        {
            DataTable voices = SelectOperations.getSaleBillVoiceEmptyDataTable();
            // Each price becomes a voice row with no id, a description such as "Voce 600", and
            // that price.
            foreach (decimal price in prices) voices.Rows.Add(DBNull.Value, "Voce " + price, price);
            var details = SelectOperations.getJobDetailsById(job);
            // Totals come from the prices: 600 and 400 give a total of 1000 and a totalvat of
            // 1220. Each bill carries a 4% cash previdential share and a 20% withholding.
            return D("salebill_id", id, "salebill_timebill", Day, "salebill_payed", false, "salebill_number", number,
                "salebill_paymode", null, "salebill_duetime", Day.AddDays(30), "salebill_company", null, "salebill_bank", null,
                "salebill_total", (double)prices.Sum(), "salebill_totalvat", (double)prices.Sum() * 1.22, "salebill_notes", "",
                "salebill_customer", details["job_customer"], "salebill_job", job, "salebill_cash_previdential", true,
                "salebill_cash_previdential_value", 4.0, "salebill_vat", details["job_vat"], "salebill_show_shipping", false,
                "salebill_rit", 20.0, "salebill_show_rit", true, "salebill_timepayed", null, "salebill_type", type,
                "salebill_payed_perc", 0.0, "salebill_rif_fattura", "", "trcoper_user", Admin,
                "bill_voice", Utility.Utils.convertDataTableToListDictionary(voices));
        }

        public static int Save(Dictionary<string, object> bill)
        {
            InsertOperations.save_SaleBill(bill);
            // The id is read back from the dictionary, where an insert through save_SaleBill
            // leaves the new id.
            return Convert.ToInt32(bill["salebill_id"]);
        }

        /// <summary>
        /// Lists bills dated within a day of Day for the given types, keeps only the given ids and
        /// sorts them, so rows from other tests do not matter.
        /// </summary>
        static int[] Listed(string inclause, params int[] bills) => SelectOperations.getAllSaleBill(
                D("date_from", Day.AddDays(-1), "date_to", Day.AddDays(1), "inclause", inclause))
            .Rows.Cast<DataRow>().Select(r => (int)r["salebill_id"]).Where(bills.Contains).OrderBy(i => i).ToArray();

        [Fact]
        public void InvoiceIsSavedWithVoicesNumberedListedPrintedUpdatedAndDeleted()
        {
            int job = NewJob(amount: 5000);
            // This is the two-digit year that numbering compares against.
            string year = DateTime.Now.ToString("yy");
            Save(Bill(-1, NewJob(), "50/99", 0, 1));                    // another year's bills are left out of the count
            int bill = Save(Bill(-1, job, "41/" + year, 0, 600, 400));
            Save(Bill(-1, NewJob(), "90/" + year + "pa", 0, 1));       // a "pa" number is left out of the count
            // Among this year's type 0 and type 2 numbers only 41 counts, so the next number is
            // 42.
            Assert.Equal("42/" + year, SelectOperations.getBillProgressiveNumber("0,2"));

            var rec = SelectOperations.getSaleBillByID(bill);
            Assert.Equal("41/" + year, rec["salebill_number"]);
            Assert.Equal(new[] { 600m, 400m }, ((DataTable)rec["bill_voice"]).Rows.Cast<DataRow>().Select(r => (decimal)r["billvoice_price"]));
            // The job's 5000 less the 1000 billed leaves 4000.
            Assert.Equal(4000m, SelectOperations.getJobDetailsById(job)["job_remaining_amount"]);
            Assert.Equal("Fattura", Rows(SelectOperations.getAllSaleBill(D("date_from", Day, "date_to", Day, "inclause", "0,2")),
                "salebill_id", bill).Single()["salebill_type_bill"]);

            Assert.Equal(2, ReportOperations.getSaleBillVoiceByBillID(bill).Rows.Count);
            var print = ReportOperations.getSaleBillParametersByID(bill);
            Assert.Equal("41/" + year, print["bill_number_value"]);
            Assert.Equal("1.068,80", print["tot_bill_to_pay"]);   // 1000 + 4% + 22% VAT - 20% on 1000
            Assert.Equal("1", print["customer_is_company"]);
            Scalar("UPDATE an_customer SET cust_iscompany = false WHERE cust_id = @p0", rec["salebill_customer"]);
            Assert.Equal("0", ReportOperations.getSaleBillParametersByID(bill)["customer_is_company"]);   // a private person

            // Saving with the bill's id and a single 250 voice replaces both voices. What is left
            // becomes 5000 - 250 = 4750.
            InsertOperations.save_SaleBill(Bill(bill, job, "41/" + year, 0, 250));
            Assert.Equal(new[] { 250m }, ((DataTable)SelectOperations.getSaleBillByID(bill)["bill_voice"]).Rows.Cast<DataRow>().Select(r => (decimal)r["billvoice_price"]));
            Assert.Equal(4750m, SelectOperations.getJobDetailsById(job)["job_remaining_amount"]);

            DeleteOperations.delete_SaleBill(D("salebill_id", bill, "trcoper_user", Admin));
            Assert.Equal(0, Count("tbl_sale_bill WHERE salebill_id = @p0", bill));
            // Deleting the bill removes its voice rows as well.
            Assert.Equal(0, Count("tbl_sale_bill_voice WHERE billvoice_bill = @p0", bill));
        }

        [Fact]
        public void PrintedBillShowsWithholdingAndNetOnlyWhenTheBillShowsThem()
        {
            int job = NewJob(amount: 5000);
            // Each bill is worth 1000. The 4% gives 1040, 22% VAT adds 228.80 for 1268.80, and
            // withholding 20% of 1000, which is 200, leaves 1068.80.
            var hidden = Bill(-1, job, "2/95", 0, 1000);
            hidden["salebill_show_rit"] = false;
            var shown = ReportOperations.getSaleBillParametersByID(Save(Bill(-1, job, "1/95", 0, 1000)));
            var plain = ReportOperations.getSaleBillParametersByID(Save(hidden));
            // The same header rules must hold in all three report layouts.
            foreach (string report in new[] { "ReportBill", "ReportBillPro", "ReportBillNota" })
            {
                // without is the header of the bill whose salebill_show_rit is false.
                string withRit = Rdlc.Header(report + ".rdlc", shown), without = Rdlc.Header(report + ".rdlc", plain);
                Assert.Contains("\r\nRitenuta: 200,00\r\n", withRit);
                Assert.EndsWith("\r\nTotale fattura: 1.268,80\r\nNetto a pagare: 1.068,80", withRit);
                Assert.DoesNotContain("Ritenuta", without);
                Assert.EndsWith("\r\nIVA: 228,80\r\nTotale fattura: 1.268,80", without);
            }
        }

        [Fact]
        public void ProFormaAndCreditNoteAreNumberedAndCountedApart()
        {
            int job = NewJob(amount: 5000);
            int invoice = Save(Bill(-1, job, "7/98", 0, 1000));
            // Each bill uses a past year's number, so this year's numbering stays empty.
            int proForma = Save(Bill(-1, job, "3/97", 1, 800));
            int credit = Save(Bill(-1, job, "8/98", 2, 300));

            Assert.Equal("1/" + DateTime.Now.ToString("yy"), SelectOperations.getBillProgressiveNumber("1"));   // a new year starts at 1
            // Type lists do not overlap: the pro-forma appears only under "1", and the credit note
            // appears with the invoice under "0,2".
            Assert.Equal(new[] { invoice, credit }, Listed("0,2", invoice, proForma, credit));
            Assert.Equal(new[] { proForma }, Listed("1", invoice, proForma, credit));
            // the pro-forma does not lower what is left to bill; the credit note gives back its amount
            Assert.Equal(4300m, SelectOperations.getJobDetailsById(job)["job_remaining_amount"]);

            foreach (int b in new[] { invoice, proForma, credit })
                DeleteOperations.delete_SaleBill(D("salebill_id", b, "trcoper_user", Admin));
        }
    }
}
