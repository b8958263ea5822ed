/*
 * Holds the text of the INSERT commands collected here, one public string constant per target
 * table, each naming its columns and giving a matching VALUES clause. The slots for values are
 * written as a name wrapped in # signs, such as #group_id#, and not as literal values, so each
 * constant is a template that must have its slots filled before it can run. The class runs
 * nothing, holds no state and has no methods, so callers only read a constant and nothing needs
 * calling in any order. A few columns are filled by the database itself through now(), upper() and
 * MD5(), so those templates have fewer slots than columns. Because every field is const, each run
 * of joined string pieces is folded at compile time into one literal, and the line breaks in the
 * source add no characters to the SQL.
 */
namespace CydaBex.Operations.Statement.Insert
{
    /// <summary>
    /// Internal, so only code in the same assembly can read these constants. It has no instance
    /// members, so it is used only as InsertStatement.INSERT_X and never created.
    /// </summary>
    internal class InsertStatement
    {
        /// <summary>
        /// Gives both the key and the name, so the caller picks group_id here and the database does
        /// not generate it. Each slot carries the name of the column it fills: #group_id# goes to
        /// group_id and #group_name# goes to group_name.
        /// </summary>
        public const string INSERT_GROUP = "INSERT INTO an_group(group_id, group_name) " +
                                           "VALUES(#group_id#, #group_name#)";

        /// <summary>
        /// The doubled space after INTO is whitespace that the SQL parser ignores. Like
        /// INSERT_GROUP, the key doct_id is supplied by the caller, and the four slots line up one
        /// to one with doct_id, doct_group, doct_name and doct_type.
        /// </summary>
        public const string INSERT_DOC_CAT = "INSERT INTO  doc_category(doct_id, doct_group, doct_name, doct_type) " +
                                             "VALUES(#doct_id#, #doct_group#, #doct_name#, #doct_type#)";

        /// <summary>
        /// VALUES is matched to the column list by position, not by slot name. If #doc_description#
        /// and #doc_path# swapped places, the path would be stored in doc_description even though
        /// each slot still bears its own column's name. Any edit must keep both lists in the same
        /// order.
        /// </summary>
        public const string INSERT_DOC = "INSERT INTO  doc_items(doc_id, doc_category, doc_description, doc_path) " +
                                             "VALUES(#doc_id#, #doc_category#, #doc_description#, #doc_path#)";

        /// <summary>
        /// Three columns with the key docg_id supplied by the caller. docg_content and docg_type
        /// are passed as given, and this template puts no length or type rule on the content.
        /// </summary>
        public const string INSERT_DOC_GENERAL = "INSERT INTO  doc_general(docg_id, docg_content, docg_type) " +
                                             "VALUES(#docg_id#, #docg_content#, #docg_type#)";

        /// <summary>
        /// Writes a pair of values and no key column of its own. So whether inserting the same user
        /// and group pair twice is accepted depends only on the constraints of an_group_user, not
        /// on anything in this command.
        /// </summary>
        public const string INSERT_GROUP_USER = "INSERT INTO an_group_user(grpusr_user, grpusr_group) " +
                                                  "VALUES(#grpusr_user#, #grpusr_group#)";

        /// <summary>
        /// The pieces are joined with no separator added, so the column list ends as
        /// "jobcv_key)VALUES (". The parser still accepts it because the closing parenthesis ends
        /// the list. When editing any template, each piece must end with a comma, a space or a
        /// parenthesis, or two names will merge into one.
        /// </summary>
        public const string INSERT_JOB_CV_KEYS = "INSERT INTO tbl_job_cv_keys(jobcv_job, jobcv_key)" +
                                                   "VALUES (#jobcv_job#, #jobcv_key#)";

        /// <summary>
        /// Two columns and no separate key. cvkey_code is the only identifying value this command
        /// writes, and cvkey_description is stored beside it unchanged.
        /// </summary>
        public const string INSERT_CV_KEYS = "INSERT INTO an_cv_keys(cvkey_code, cvkey_description)" +
                                               "VALUES(#cvkey_code#, #cvkey_description#)";

        /// <summary>
        /// Each column sits in its own piece, and the trailing ", " of each piece is what separates
        /// it from the next. For example "quot_job, " + "quot_dateoperation, " gives "quot_job,
        /// quot_dateoperation, ". The last piece closes the list with ")" and no comma, and the
        /// VALUES side follows the same layout.
        /// </summary>
        public const string INSERT_JOB_QUOTE = "INSERT INTO tbl_job_quote_associate(quot_job, " +
                                                                                     "quot_dateoperation, " +
                                                                                     "quot_associate, " +
                                                                                     "quot_amount, " +
                                                                                     "quot_notes)" +
                                                 "VALUES (#quot_job#, " +
                                                         "#quot_dateoperation#, " +
                                                         "#quot_associate#, " +
                                                         "#quot_amount#, " +
                                                         "#quot_notes#)";

        /// <summary>
        /// Five columns but only four slots, because trcmail_timesend gets now(), which the
        /// database evaluates when the command runs. A caller cannot set the send time through this
        /// template, and the row records when the insert happened. The key trcmail_id is supplied
        /// by the caller.
        /// </summary>
        public const string INSERT_MAIL_ALERT = "INSERT INTO trc_mail_alert(trcmail_id, trcmail_user, trcmail_job, trcmail_timesend, trcmail_status)" +
                                                  "VALUES (#trcmail_id#, #trcmail_user#, #trcmail_job#, now(), #trcmail_status#)";

        /// <summary>
        /// Three columns and no key of its own. billvoice_bill ties each line to a bill value, and
        /// a bill with several lines takes one run of this command per line, each with the same
        /// #billvoice_bill# value.
        /// </summary>
        public const string INSERT_SALE_BILL_VOICE = "INSERT INTO tbl_sale_bill_voice(billvoice_bill, " +
                                                                                       "billvoice_description, " +
                                                                                       "billvoice_price)" +
                                                       "VALUES (#billvoice_bill#, " +
                                                               "#billvoice_description#, " +
                                                               "#billvoice_price#)";

        /// <summary>
        /// Twenty-three columns matched by twenty-three slots in the same order. For example
        /// salebill_timepayed is twentieth in both lists and salebill_rif_fattura twenty-third. The
        /// last line of each list packs four names together, so adding a column means adding it at
        /// the same position on both sides. The doubled spaces after some commas are ignored by the
        /// parser.
        /// </summary>
        public const string INSERT_SALE_BILL = "INSERT INTO tbl_sale_bill(salebill_id, " +
                                                                           "salebill_timebill, " +
                                                                           "salebill_payed, " +
                                                                           "salebill_number,  " +
                                                                           "salebill_paymode, " +
                                                                           "salebill_duetime, " +
                                                                           "salebill_company,  " +
                                                                           "salebill_bank,  " +
                                                                           "salebill_total,"+
                                                                           "salebill_totalvat,"+
                                                                           "salebill_notes,"+
                                                                           "salebill_customer,"+
                                                                           "salebill_job,"+
                                                                           "salebill_cash_previdential,"+
                                                                           "salebill_cash_previdential_value,"+
                                                                           "salebill_vat,"+
                                                                           "salebill_show_shipping,"+
                                                                           "salebill_rit,"+
                                                                           "salebill_show_rit,"+
                                                                           "salebill_timepayed,salebill_type,salebill_payed_perc,salebill_rif_fattura)" +
                                                 "VALUES(#salebill_id#, " +
                                                        "#salebill_timebill#, " +
                                                        "#salebill_payed#, " +
                                                        "#salebill_number#,  " +
                                                        "#salebill_paymode#, " +
                                                        "#salebill_duetime#, " +
                                                        "#salebill_company#,  " +
                                                        "#salebill_bank#,  " +
                                                        "#salebill_total#,"+
                                                        "#salebill_totalvat#,"+
                                                        "#salebill_notes#,"+
                                                        "#salebill_customer#,"+
                                                        "#salebill_job#,"+
                                                        "#salebill_cash_previdential#,"+
                                                        "#salebill_cash_previdential_value#,"+
                                                        "#salebill_vat#,"+
                                                        "#salebill_show_shipping#,"+
                                                        "#salebill_rit#,"+
                                                        "#salebill_show_rit#,"+
                                                        "#salebill_timepayed#,#salebill_type#,#salebill_payed_perc#,#salebill_rif_fattura#)";

        /// <summary>
        /// Five columns, one per piece, with no key column. The supplier, the bill date, its
        /// description and its amount are all written as supplied. Nothing in the command computes
        /// or checks jobsup_amount.
        /// </summary>
        public const string INSERT_JOB_SUPPLIER_BILL = "INSERT INTO tbl_job_supplier_bill(jobsup_job, " +
                                                                                           "jobsup_supplier, " +
                                                                                           "jobsup_timebill, " +
                                                                                           "jobsup_bill_description, " +
                                                                                           "jobsup_amount)" +
                                                         "VALUES (#jobsup_job#, " +
                                                                 "#jobsup_supplier#, " +
                                                                 "#jobsup_timebill#, " +
                                                                 "#jobsup_bill_description#, " +
                                                                 "#jobsup_amount#)";

        /// <summary>
        /// Writes a pair of values, with each column split into its own piece. The pieces end with
        /// ", " and ")" so that the joined text reads "agauto_agenda, agauto_auto)VALUES(".
        /// </summary>
        public const string INSERT_AGENDA_AUTO = "INSERT INTO tbl_agenda_auto(agauto_agenda, " +
                                                                               "agauto_auto)" +
                                                   "VALUES(#agauto_agenda#, " +
                                                          "#agauto_auto#)";

        /// <summary>
        /// Eight columns and no key column. The bank code is stored as six separate parts,
        /// bank_code_nation through bank_code_number, each filled from its own slot. Nothing here
        /// joins the parts together or checks them against each other, so each part is stored
        /// exactly as supplied.
        /// </summary>
        public const string INSERT_BANK_ACCOUNT = "INSERT INTO an_bank_account(bank_name, " +
                                                                                "bank_code_nation, " +
                                                                                "bank_code_control, " +
                                                                                "bank_code_cin, " +
                                                                                "bank_code_abi, " +
                                                                                "bank_code_cab, " +
                                                                                "bank_code_number, " +
                                                                                "bank_company)" +
                                                    "VALUES(#bank_name#, " +
                                                           "#bank_code_nation#, " +
                                                           "#bank_code_control#, " +
                                                           "#bank_code_cin#, " +
                                                           "#bank_code_abi#, " +
                                                           "#bank_code_cab#, " +
                                                           "#bank_code_number#, " +
                                                           "#bank_company#)";

        /// <summary>
        /// Eight columns with no key column. Some pieces end with "," and no space, such as
        /// "cmp_name,". That is enough, since the comma alone separates names and values, so the
        /// spacing differs between lines without changing the SQL.
        /// </summary>
        public const string INSERT_COMPANY = "INSERT INTO an_company(cmp_name," +
                                                                      "cmp_address, " +
                                                                      "cmp_city, " +
                                                                      "cmp_cap, " +
                                                                      "cmp_phone," +
                                                                      "cmp_vat, " +
                                                                      "cmp_email, " +
                                                                      "cmp_fax) " +
                                               "VALUES(#cmp_name#, " +
                                                      "#cmp_address#," +
                                                      "#cmp_city#, " +
                                                      "#cmp_cap#, " +
                                                      "#cmp_phone#," +
                                                      "#cmp_vat#, " +
                                                      "#cmp_email#," +
                                                      "#cmp_fax#)";

        /// <summary>
        /// Twenty-one columns and twenty-one slots. Only cust_country_code is wrapped in upper(),
        /// so a value "it" is stored as "IT", while the other twenty values are stored exactly as
        /// supplied. The position of upper(...) in VALUES must stay eighteenth to match
        /// cust_country_code in the column list.
        /// </summary>
        public const string INSERT_CUSTOMER = "INSERT INTO an_customer(cust_name, " +
                                                                        "cust_surname, " +
                                                                        "cust_code, " +
                                                                        "cust_rif," +
                                                                        "cust_vat, " +
                                                                        "cust_city, " +
                                                                        "cust_address, " +
                                                                        "cust_cap, " +
                                                                        "cust_email, " +
                                                                        "cust_mobile, " +
                                                                        "cust_fax, " +
                                                                        "cust_phone, " +
                                                                        "cust_birthdate, " +
                                                                        "cust_birthcity, " +
                                                                        "cust_iscompany,"+
                                                                        "cust_country,"+
                                                                        "cust_prov,"+
                                                                        "cust_country_code,"+
                                                                        "cust_is_public,"+
                                                                        "cust_cf,"+
                                                                        "cust_ship_address)" +
                                                "VALUES (#cust_name#, " +
                                                        "#cust_surname#, " +
                                                        "#cust_code#, " +
                                                        "#cust_rif#," +
                                                        "#cust_vat#, " +
                                                        "#cust_city#, " +
                                                        "#cust_address#, " +
                                                        "#cust_cap#, " +
                                                        "#cust_email#, " +
                                                        "#cust_mobile#, " +
                                                        "#cust_fax#, " +
                                                        "#cust_phone#, " +
                                                        "#cust_birthdate#, " +
                                                        "#cust_birthcity#, " +
                                                        "#cust_iscompany#,"+
                                                        "#cust_country#,"+
                                                        "#cust_prov#,"+
                                                        "upper(#cust_country_code#),"+
                                                        "#cust_is_public#,"+
                                                        "#cust_cf#,"+
                                                        "#cust_ship_address#)";

        /// <summary>
        /// Two columns. paydue_days is written as supplied, so a value such as 30 is stored as
        /// given, and the template places no range on it.
        /// </summary>
        public const string INSERT_PAY_DUE = "INSERT INTO an_paydue(paydue_description, paydue_days) " +
                                               "VALUES(#paydue_description#, #paydue_days#)";

        /// <summary>
        /// The closing parenthesis of the column list meets "VALUES" with no space between them,
        /// which the parser accepts. Only the name and the description are written, with no key
        /// column.
        /// </summary>
        public const string INSERT_PAYMENT_MODE = "INSERT INTO an_paymode(paymode_name, paymode_desc)" +
                                                    "VALUES(#paymode_name#, #paymode_desc#)";

        /// <summary>
        /// Unlike most lookup tables in this class, the key role_id is supplied by the caller
        /// together with role_name.
        /// </summary>
        public const string INSERT_ROLE = "INSERT INTO an_role(role_id, role_name)" +
                                            "VALUES(#role_id#, #role_name#)";

        /// <summary>
        /// Writes one row per pairing of a resource and a role, with two flags, roleval_enabled and
        /// roleval_readonly, taken from their own slots. The template does not tie the two flags to
        /// each other, so any combination is written as given.
        /// </summary>
        public const string INSERT_ROLE_VALUES =  "INSERT INTO an_role_values(roleval_resource," +
                                                                              "roleval_role, " +
                                                                              "roleval_enabled, " +
                                                                              "roleval_readonly)" +
                                                   "VALUES(#roleval_resource#, " +
                                                          "#roleval_role#, " +
                                                          "#roleval_enabled#, " +
                                                          "#roleval_readonly#)";

        /// <summary>
        /// Two columns with no key column. The name and the description of a resource are written
        /// as supplied.
        /// </summary>
        public const string INSERT_ROLE_RESOURCE = "INSERT INTO an_role_resource(roleres_name, roleres_description) " +
                                                     "VALUES (#roleres_name#, #roleres_description#)";

        /// <summary>
        /// Eleven columns, and the last two, sup_cf and sup_fields, share one piece on each side.
        /// So a new column added at the end must go after #sup_fields# inside that same final
        /// piece, in front of its closing parenthesis.
        /// </summary>
        public const string INSERT_SUPPLIER = "INSERT INTO an_supplier(sup_name," +
                                                                        "sup_address," +
                                                                        "sup_city, " +
                                                                        "sup_cap, " +
                                                                        "sup_phone, " +
                                                                        "sup_vat, " +
                                                                        "sup_email, " +
                                                                        "sup_fax," +
                                                                        "sup_code," +
                                                                        "sup_cf, sup_fields)" +
                                                "VALUES(#sup_name#, " +
                                                       "#sup_address#," +
                                                       "#sup_city#, " +
                                                       "#sup_cap#, " +
                                                       "#sup_phone#, " +
                                                       "#sup_vat#, " +
                                                       "#sup_email#, " +
                                                       "#sup_fax#," +
                                                       "#sup_code#," +
                                                       "#sup_cf#, #sup_fields#)";

        /// <summary>
        /// Ten columns but only nine slots. usr_pwd receives MD5(#usr_pwdclear#), which the
        /// database computes as a 32 character hex digest. The column usr_pwdclear itself gets the
        /// literal NULL, so the plain value arrives under the slot name usr_pwdclear while the
        /// column of that name is left empty. This is the one template where a slot's name points
        /// at a different column than the one it fills.
        /// </summary>
        public const string INSERT_USER = "INSERT INTO an_user(usr_name, " +
                                                                "usr_surname, " +
                                                                "usr_username, " +
                                                                "usr_pwd, " +
                                                                "usr_pwdclear, " +
                                                                "usr_role, " +
                                                                "usr_title,"+
                                                                "usr_associate,"+
                                                                "usr_email,"+
                                                                "usr_abbreviation) " +
                                            "VALUES(#usr_name#, " +
                                                   "#usr_surname#, " +
                                                   "#usr_username#, " +
                                                   "MD5(#usr_pwdclear#), " +
                                                   "NULL, " +
                                                   "#usr_role#, " +
                                                   "#usr_title#,"+
                                                   "#usr_associate#,"+
                                                   "#usr_email#,"+
                                                   "#usr_abbreviation#)";

        /// <summary>
        /// Two columns. vat_value is written exactly as supplied, and nothing here rounds it or
        /// checks its range.
        /// </summary>
        public const string INSERT_VAT = "INSERT INTO an_vat(vat_value, vat_description) " +
                                           "VALUES(#vat_value#, #vat_description#)";

        /// <summary>
        /// Eleven columns with the key ag_id supplied by the caller. ag_timefrom and ag_timeto are
        /// written separately, and the template does not check that the start comes before the end.
        /// ag_isallday, ag_importance, ag_marker and ag_recurrence are each stored as given.
        /// </summary>
        public const string INSERT_AGENDA = "INSERT INTO tbl_agenda(ag_id, " +
                                                                     "ag_user, " +
                                                                     "ag_title, " +
                                                                     "ag_notes, " +
                                                                     "ag_timefrom, " +
                                                                     "ag_timeto, " +
                                                                     "ag_type, " +
                                                                     "ag_isallday, " +
                                                                     "ag_importance, " +
                                                                     "ag_marker, " +
                                                                     "ag_recurrence) " +
                                              "VALUES(#ag_id#, " +
                                                     "#ag_user#, " +
                                                     "#ag_title#, " +
                                                     "#ag_notes#, " +
                                                     "#ag_timefrom#, " +
                                                     "#ag_timeto#, " +
                                                     "#ag_type#, " +
                                                     "#ag_isallday#, " +
                                                     "#ag_importance#, " +
                                                     "#ag_marker#, " +
                                                     "#ag_recurrence#)";

        /// <summary>
        /// Writes a pair of values, with the job column listed first and the agenda column second.
        /// The slots keep that same order, since VALUES is matched by position.
        /// </summary>
        public const string INSERT_AGENDA_JOB = "INSERT INTO tbl_agenda_job(agjob_job, agjob_agenda) " +
                                                  "VALUES(#agjob_job#, #agjob_agenda#)";

        /// <summary>
        /// Two columns. agtype_color is stored exactly as supplied, and the command places no
        /// format on it.
        /// </summary>
        public const string INSERT_AGENDA_TYPE = "INSERT INTO tbl_agenda_type(agtype_name, agtype_color)" +
                                                   "VALUES(#agtype_name#, #agtype_color#)";

        /// <summary>
        /// Writes a pair of values into tbl_agenda_users, with the user column first and the agenda
        /// column second. As with the other pairing commands, only the table's own constraints
        /// decide whether a duplicate pair is accepted.
        /// </summary>
        public const string INSERT_AGENDA_USER = "INSERT INTO tbl_agenda_users(agusr_user, agusr_agenda) " +
                                                   "VALUES(#agusr_user#, #agusr_agenda#)";

        /// <summary>
        /// Four columns with the key cnst_id supplied by the caller. cnst_value is stored as given
        /// next to its name and description.
        /// </summary>
        public const string INSERT_CONSTANT = "INSERT INTO trc_constant(cnst_id, " +
                                                                         "cnst_name," +
                                                                         "cnst_value," +
                                                                         "cnst_description) " +
                                                "VALUES(#cnst_id#, " +
                                                       "#cnst_name#," +
                                                       "#cnst_value#," +
                                                       "#cnst_description#)";

        /// <summary>
        /// Five columns. Unlike INSERT_MAIL_ALERT, which stamps its time with now(),
        /// trcoper_timecreation here comes from a slot. So the stored time is whatever the caller
        /// passes, not the database clock at insert time.
        /// </summary>
        public const string INSERT_OPERATION = "INSERT INTO trc_operation(trcoper_operation, " +
                                                                           "trcoper_param, " +
                                                                           "trcoper_notes, " +
                                                                           "trcoper_timecreation, " +
                                                                           "trcoper_user) " +
                                                 "VALUES(#trcoper_operation#, " +
                                                        "#trcoper_param#, " +
                                                        "#trcoper_notes#, " +
                                                        "#trcoper_timecreation#," +
                                                        "#trcoper_user#)";

        /// <summary>
        /// Three columns. prorate_range_min and prorate_range_max are written independently, and
        /// the command does not check that the minimum is at or below the maximum, or that ranges
        /// from different rows do not overlap.
        /// </summary>
        public const string INSERT_PROCURER_RATE = "INSERT INTO an_procurer_rates(prorate_range_min, " +
                                                                                   "prorate_range_max, " +
                                                                                   "prorate_rate)" +
                                                      "VALUES(#prorate_range_min#, " +
                                                             "#prorate_range_max#, " +
                                                             "#prorate_rate#)";

        /// <summary>
        /// Only one column, so the slot is the whole VALUES list, and the closing parenthesis meets
        /// "VALUES" with no space.
        /// </summary>
        public const string INSERT_CHARGE_REASON = "INSERT INTO an_charge_reason(chreason_name)" +
                                                     "VALUES(#chreason_name#)";

        /// <summary>
        /// Five columns. usercost_cost and usercost_company_cost are written as two independent
        /// values from their own slots, alongside usercost_datestart and usercost_job, and neither
        /// one is derived from the other.
        /// </summary>
        public const string INSERT_USER_COST = "INSERT INTO an_user_cost(usercost_user," +
                                                                          "usercost_cost," +
                                                                          "usercost_datestart," +
                                                                          "usercost_company_cost,"+
                                                                          "usercost_job)" +
                                                 "VALUES(#usercost_user#," +
                                                        "#usercost_cost#," +
                                                        "#usercost_datestart#," +
                                                        "#usercost_company_cost#,"+
                                                        "#usercost_job#)";

        /// <summary>
        /// Four columns with no key column. The two flags, auto_is_active and auto_iscompany, are
        /// written as supplied.
        /// </summary>
        public const string INSERT_AUTO = "INSERT INTO tbl_auto(auto_name," +
                                                                 "auto_notes," +
                                                                 "auto_is_active," +
                                                                 "auto_iscompany)" +
                                            "VALUES(#auto_name#," +
                                                   "#auto_notes#," +
                                                   "#auto_is_active#," +
                                                   "#auto_iscompany#)";

        /// <summary>
        /// Ten columns. autoch_kmstart, autoch_kmend and autoch_km each come from their own slot,
        /// and nothing in the SQL computes the distance. With a start of 1200 and an end of 1350,
        /// autoch_km holds 150 only if the caller passes 150 for it. autoch_dateregister is also
        /// supplied and not set by now().
        /// </summary>
        public const string INSERT_AUTO_CHARGE = "INSERT INTO tbl_auto_charge(autoch_auto," +
                                                                               "autoch_user," +
                                                                               "autoch_job," +
                                                                               "autoch_kmstart," +
                                                                               "autoch_kmend," +
                                                                               "autoch_km," +
                                                                               "autoch_date_charge," +
                                                                               "autoch_notes," +
                                                                               "autoch_destination," +
                                                                               "autoch_dateregister)" +
                                                   "VALUES(#autoch_auto#," +
                                                          "#autoch_user#," +
                                                          "#autoch_job#," +
                                                          "#autoch_kmstart#," +
                                                          "#autoch_kmend#," +
                                                          "#autoch_km#," +
                                                          "#autoch_date_charge#," +
                                                          "#autoch_notes#," +
                                                          "#autoch_destination#," +
                                                          "#autoch_dateregister#)";

        /// <summary>
        /// Forty-two columns matched by forty-two slots, with the key job_id supplied.
        /// job_timecreate also comes from a slot and not from now(). The final piece on each side
        /// packs two names, job_exclude_prospetto and job_content. Any new column must go at the
        /// same position in both lists, or every value after it shifts into the wrong column.
        /// </summary>
        public const string INSERT_JOB = "INSERT INTO tbl_job(job_id, " +
                                                               "job_name, " +
                                                               "job_description_bill," +
                                                               "job_ended, " +
                                                               "job_procurer, " +
                                                               "job_general_payrate, " +
                                                               "job_procurer_rate," +
                                                               "job_amount," +
                                                               "job_user_create, " +
                                                               "job_description_curriculum, " +
                                                               "job_state," +
                                                               "job_cig, " +
                                                               "job_user_reference, " +
                                                               "job_code," +
                                                               "job_object_curriculum, " +
                                                               "job_km_cost_auto_company," +
                                                               "job_km_colleague," +
                                                               "job_timestart," +
                                                               "job_timeend," +
                                                               "job_vat," +
                                                               "job_cash_previdential," +
                                                               "job_cash_previdential_supplier," +
                                                               "job_customer," +
                                                               "job_general_payrate_amount," +
                                                               "job_procurer_rate_amount," +
                                                               "job_associate_cost_auto,"+
                                                               "job_timecreate,"+
                                                               "job_cup,"+
                                                               "job_standby,"+
                                                               "job_cv_direttiva,"+
                                                               "job_cv_amount_global,"+
                                                               "job_cv_quote_rti,"+
                                                               "job_cv_ia,"+
                                                               "job_cv_ib,"+
                                                               "job_cv_id,"+
                                                               "job_cv_6a,"+
                                                               "job_cv_6b,"+
                                                               "job_cv_7a,"+
                                                               "job_cv_certificate,"+
                                                               "job_note_curriculum,"+
                                                               "job_exclude_prospetto, job_content)" +
                                           "VALUES(#job_id#, " +
                                                  "#job_name#, " +
                                                  "#job_description_bill#,"+
                                                  "#job_ended#, " +
                                                  "#job_procurer#, " +
                                                  "#job_general_payrate#, " +
                                                  "#job_procurer_rate#,"+
                                                  "#job_amount#,"+
                                                  "#job_user_create#, " +
                                                  "#job_description_curriculum#, " +
                                                  "#job_state#,"+
                                                  "#job_cig#, " +
                                                  "#job_user_reference#, " +
                                                  "#job_code#,"+
                                                  "#job_object_curriculum#, " +
                                                  "#job_km_cost_auto_company#,"+
                                                  "#job_km_colleague#,"+
                                                  "#job_timestart#,"+
                                                  "#job_timeend#,"+
                                                  "#job_vat#,"+
                                                  "#job_cash_previdential#,"+
                                                  "#job_cash_previdential_supplier#,"+
                                                  "#job_customer#,"+
                                                  "#job_general_payrate_amount#,"+
                                                  "#job_procurer_rate_amount#,"+
                                                  "#job_associate_cost_auto#,"+
                                                  "#job_timecreate#,"+
                                                  "#job_cup#,"+
                                                  "#job_standby#,"+
                                                  "#job_cv_direttiva#,"+
                                                  "#job_cv_amount_global#,"+
                                                  "#job_cv_quote_rti#,"+
                                                  "#job_cv_ia#,"+
                                                  "#job_cv_ib#,"+
                                                  "#job_cv_id#,"+
                                                  "#job_cv_6a#,"+
                                                  "#job_cv_6b#,"+
                                                  "#job_cv_7a#,"+
                                                  "#job_cv_certificate#,"+
                                                  "#job_note_curriculum#,"+
                                                  "#job_exclude_prospetto#,#job_content#)";

        /// <summary>
        /// Three columns with no key column. jobcosth_percentage is stored as supplied, and nothing
        /// here checks that the percentages for one job add up to any total.
        /// </summary>
        public const string INSERT_JOB_COST_HOURS = "INSERT INTO tbl_job_cost_hours(jobcosth_user," +
                                                                                     "jobcosth_percentage," +
                                                                                     "jobcosth_job)" +
                                                      "VALUES (#jobcosth_user#, " +
                                                              "#jobcosth_percentage#, " +
                                                              "#jobcosth_job#)";

        /// <summary>
        /// Eight columns. jobcharge_charge and jobcharge_rifbill are written from slots next to the
        /// descriptive fields. jobcharge_reason, the last column, is matched by the last slot,
        /// #jobcharge_reason#.
        /// </summary>
        public const string INSERT_JOB_CHARGE = "INSERT INTO tbl_job_charge(jobcharge_job, " +
                                                                             "jobcharge_user, " +
                                                                             "jobcharge_charge, " +
                                                                             "jobcharge_description, " +
                                                                             "jobcharge_datecharge, " +
                                                                             "jobcharge_notes, " +
                                                                             "jobcharge_rifbill,"+
                                                                             "jobcharge_reason)" +
                                                  "VALUES (#jobcharge_job#, " +
                                                          "#jobcharge_user#, " +
                                                          "#jobcharge_charge#, " +
                                                          "#jobcharge_description#, " +
                                                          "#jobcharge_datecharge#, " +
                                                          "#jobcharge_notes#, " +
                                                          "#jobcharge_rifbill#,"+
                                                          "#jobcharge_reason#)";

        /// <summary>
        /// Six columns but five slots, because jobhour_dateinsert is set to "now() at time zone
        /// 'UTC'". That is the database's current time shown in UTC, unlike the plain now() in
        /// INSERT_MAIL_ALERT. The single quotes around UTC sit inside a C# double-quoted string, so
        /// they need no escaping. jobhour_minutes and jobhour_datehour are written as supplied.
        /// </summary>
        public const string INSERT_JOB_HOURS = "INSERT INTO tbl_job_hours(jobhour_user, " +
                                                                           "jobhour_job, " +
                                                                           "jobhour_datehour, " +
                                                                           "jobhour_minutes, " +
                                                                           "jobhour_dateinsert, " +
                                                                           "jobhour_notes)" +
                                                 "VALUES (#jobhour_user#, " +
                                                         "#jobhour_job#, " +
                                                         "#jobhour_datehour#, " +
                                                         "#jobhour_minutes#, " +
                                                         "now() at time zone 'UTC'," +
                                                         "#jobhour_notes#)";
        
    }
}
