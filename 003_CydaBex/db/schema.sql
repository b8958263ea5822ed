-- Database schema of CydaBex (PostgreSQL), in its plainest form: the tables, columns and
-- sequences its SQL uses, plus the rows the code reads (constants, default language, a document
-- group, role resources, a first role and the first user: login admin, password admin).
-- Load into an empty database: psql -d <db> -f schema.sql (then phrases.sql).

-- The dashboard and prospectus queries format dates as DD/MM/YYYY and cast them back.
DO $$ BEGIN EXECUTE format('ALTER DATABASE %I SET DateStyle = %L', current_database(), 'ISO, DMY'); END $$;
SET DateStyle = 'ISO, DMY';

-- Users / roles / groups
CREATE SEQUENCE tbl_role_role_id_seq;
CREATE TABLE an_role (role_id integer PRIMARY KEY DEFAULT nextval('tbl_role_role_id_seq'), role_name text);
CREATE TABLE an_role_resource (roleres_id serial PRIMARY KEY, roleres_name text, roleres_description text);
CREATE TABLE an_role_values (roleval_id serial PRIMARY KEY, roleval_resource integer, roleval_role integer,
    roleval_enabled boolean, roleval_readonly boolean);
CREATE TABLE an_user (usr_id serial PRIMARY KEY, usr_name text, usr_surname text, usr_username text, usr_pwd text,
    usr_pwdclear text, usr_role integer, usr_title text, usr_associate boolean DEFAULT false, usr_email text,
    usr_abbreviation text);
CREATE TABLE an_group (group_id serial PRIMARY KEY, group_name text);
CREATE TABLE an_group_user (grpusr_user integer, grpusr_group integer);

-- Master data
CREATE TABLE an_company (cmp_id serial PRIMARY KEY, cmp_name text, cmp_address text, cmp_city text, cmp_cap text,
    cmp_phone text, cmp_vat text, cmp_email text, cmp_fax text);
CREATE TABLE an_customer (cust_id serial PRIMARY KEY, cust_name text, cust_surname text, cust_code text, cust_rif text,
    cust_vat text, cust_city text, cust_address text, cust_cap text, cust_email text, cust_mobile text, cust_fax text,
    cust_phone text, cust_birthdate date, cust_birthcity text, cust_iscompany boolean, cust_country text,
    cust_prov text, cust_country_code text, cust_is_public boolean, cust_cf text, cust_ship_address text);
CREATE TABLE an_supplier (sup_id serial PRIMARY KEY, sup_name text, sup_address text, sup_city text, sup_cap text,
    sup_phone text, sup_vat text, sup_email text, sup_fax text, sup_code text, sup_cf text, sup_fields text);
CREATE TABLE an_bank_account (bank_id serial PRIMARY KEY, bank_name text, bank_code_nation text,
    bank_code_control text, bank_code_cin text, bank_code_abi text, bank_code_cab text, bank_code_number text,
    bank_company integer);
CREATE TABLE an_paydue (paydue_id serial PRIMARY KEY, paydue_description text, paydue_days integer);
CREATE TABLE an_paymode (paymode_id serial PRIMARY KEY, paymode_name text, paymode_desc text);
CREATE TABLE an_vat (vat_id serial PRIMARY KEY, vat_value numeric, vat_description text);
CREATE TABLE an_procurer_rates (prorate_id serial PRIMARY KEY, prorate_range_min numeric, prorate_range_max numeric,
    prorate_rate numeric);
CREATE TABLE an_charge_reason (chreason_id serial PRIMARY KEY, chreason_name text);
CREATE TABLE an_cv_keys (cvkey_id serial PRIMARY KEY, cvkey_code text, cvkey_description text);
CREATE TABLE an_user_cost (usercost_id serial PRIMARY KEY, usercost_user integer, usercost_cost numeric,
    usercost_datestart date, usercost_company_cost numeric, usercost_job integer);

-- Documents
CREATE TABLE doc_group (docg_id serial PRIMARY KEY, docg_name text);
CREATE TABLE doc_category (doct_id serial PRIMARY KEY, doct_group integer, doct_name text, doct_type text);
CREATE TABLE doc_items (doc_id serial PRIMARY KEY, doc_category integer, doc_description text, doc_path text);
CREATE TABLE doc_general (docg_id serial PRIMARY KEY, docg_content text, docg_type text);

-- Jobs
CREATE TABLE tbl_job (job_id serial PRIMARY KEY, job_name text, job_description_bill text,
    job_ended boolean DEFAULT false, job_procurer integer, job_general_payrate numeric, job_procurer_rate numeric,
    job_amount numeric, job_user_create integer, job_description_curriculum text, job_state text, job_cig text,
    job_user_reference integer, job_code text, job_object_curriculum text, job_km_cost_auto_company numeric,
    job_km_colleague numeric, job_timestart date, job_timeend date, job_vat integer, job_cash_previdential numeric,
    job_cash_previdential_supplier numeric, job_customer integer, job_general_payrate_amount numeric,
    job_procurer_rate_amount numeric, job_associate_cost_auto boolean DEFAULT false, job_timecreate timestamp,
    job_cup text, job_standby boolean DEFAULT false, job_cv_direttiva text, job_cv_amount_global text,
    job_cv_quote_rti text, job_cv_ia text, job_cv_ib text, job_cv_id text, job_cv_6a text, job_cv_6b text,
    job_cv_7a text, job_cv_certificate text, job_note_curriculum text, job_exclude_prospetto boolean DEFAULT false,
    job_content text);
CREATE TABLE tbl_job_cv_keys (jobcv_job integer, jobcv_key integer);
CREATE TABLE tbl_job_cost_hours (jobcosth_user integer, jobcosth_percentage numeric, jobcosth_job integer);
CREATE TABLE tbl_job_hours (jobhour_id serial PRIMARY KEY, jobhour_user integer, jobhour_job integer,
    jobhour_datehour date, jobhour_minutes numeric, jobhour_dateinsert timestamp, jobhour_notes text);
CREATE TABLE tbl_job_charge (jobcharge_id serial PRIMARY KEY, jobcharge_job integer, jobcharge_user integer,
    jobcharge_charge numeric, jobcharge_description text, jobcharge_datecharge date, jobcharge_notes text,
    jobcharge_rifbill text, jobcharge_reason integer);
CREATE TABLE tbl_job_supplier_bill (jobsup_id serial PRIMARY KEY, jobsup_job integer, jobsup_supplier integer,
    jobsup_timebill date, jobsup_bill_description text, jobsup_amount numeric);
CREATE TABLE tbl_job_quote_associate (quot_id serial PRIMARY KEY, quot_job integer, quot_dateoperation date,
    quot_associate integer, quot_amount numeric, quot_notes text);
CREATE TABLE tbl_auto (auto_id serial PRIMARY KEY, auto_name text, auto_notes text, auto_is_active boolean,
    auto_iscompany boolean);
CREATE TABLE tbl_auto_charge (autoch_id serial PRIMARY KEY, autoch_auto integer, autoch_user integer,
    autoch_job integer, autoch_kmstart numeric, autoch_kmend numeric, autoch_km numeric, autoch_date_charge date,
    autoch_notes text, autoch_destination text, autoch_dateregister timestamp);

-- Billing
CREATE TABLE tbl_sale_bill (salebill_id serial PRIMARY KEY, salebill_timebill date,
    salebill_payed boolean DEFAULT false, salebill_number text, salebill_paymode integer, salebill_duetime date,
    salebill_company integer, salebill_bank integer, salebill_total numeric, salebill_totalvat numeric,
    salebill_notes text, salebill_customer integer, salebill_job integer, salebill_cash_previdential boolean,
    salebill_cash_previdential_value numeric, salebill_vat integer, salebill_show_shipping boolean,
    salebill_rit numeric, salebill_show_rit boolean, salebill_timepayed date, salebill_type integer DEFAULT 0,
    salebill_payed_perc numeric, salebill_rif_fattura text);
CREATE TABLE tbl_sale_bill_voice (billvoice_id serial PRIMARY KEY, billvoice_bill integer,
    billvoice_description text, billvoice_price numeric);

-- Agenda
CREATE TABLE tbl_agenda (ag_id bigserial PRIMARY KEY, ag_user integer, ag_title text, ag_notes text,
    ag_timefrom timestamp, ag_timeto timestamp, ag_type integer, ag_isallday boolean, ag_importance text,
    ag_marker text, ag_recurrence text);
CREATE TABLE tbl_agenda_type (agtype_id serial PRIMARY KEY, agtype_name text, agtype_color text);
CREATE TABLE tbl_agenda_users (agusr_user integer, agusr_agenda bigint);
CREATE TABLE tbl_agenda_job (agjob_job integer, agjob_agenda bigint);
CREATE TABLE tbl_agenda_auto (agauto_agenda bigint, agauto_auto integer);

-- Tracing / configuration / languages
CREATE TABLE trc_mail_alert (trcmail_id serial PRIMARY KEY, trcmail_user integer, trcmail_job integer,
    trcmail_timesend timestamp, trcmail_status integer DEFAULT 0);
CREATE TABLE trc_constant (cnst_id serial PRIMARY KEY, cnst_name text UNIQUE, cnst_value text, cnst_description text);
CREATE TABLE trc_operation (trcoper_id serial PRIMARY KEY, trcoper_operation integer, trcoper_param text,
    trcoper_notes text, trcoper_timecreation timestamp, trcoper_user integer);
CREATE TABLE trc_language (anlang_id integer PRIMARY KEY, anlang_code text, anlang_default boolean);
CREATE TABLE trc_lanphrase (anlanph_key bigint, anlanph_lang integer, anlanph_text text,
    PRIMARY KEY (anlanph_key, anlanph_lang));
CREATE TABLE trc_table (antab_id integer PRIMARY KEY, antab_name text);
CREATE TABLE trc_lantranslation (anlantr_table integer, anlantr_key bigint, anlantr_language integer,
    anlantr_text text);

-- Seed rows
INSERT INTO trc_language (anlang_id, anlang_code, anlang_default) VALUES (1, 'it', true);

-- A first document group: categories and documents are listed through it.
INSERT INTO doc_group (docg_name) VALUES ('Generale');

INSERT INTO trc_constant (cnst_name, cnst_value, cnst_description) VALUES
    ('ALERT_HOURSE_DAYS', '7', 'Days without job hours before an alert'),
    ('MAIL_ALERT_HOURS', '', 'Fixed receivers of the job hours alert (comma separated)'),
    ('CASH_PREVIDENTIAL', '2', 'Cash previdential (%)'),
    ('CASH_PREVIDENTIAL_EXT', '2', 'Cash previdential of external associates (%)'),
    ('COST_KM_COMPANY', '0', 'Cost per km, company car'),
    ('COST_KM_USER', '0', 'Cost per km, own car'),
    ('GENERAL_PAYRATE', '20', 'General pay rate (%)'),
    ('RITENUTA', '4', 'Withholding (%)');

INSERT INTO an_role_resource (roleres_name, roleres_description)
SELECT r, r FROM unnest(ARRAY['btnAdminAuto', 'btnAdminBank', 'btnAdminCharge', 'btnAdminCompany', 'btnAdminConst',
    'btnAdminCurriculum', 'btnAdminCustomer', 'btnAdminCvKeys', 'btnAdminDocCat', 'btnAdminGroup', 'btnAdminJob',
    'btnAdminMisc', 'btnAdminPayDue', 'btnAdminPayMode', 'btnAdminProcurer', 'btnAdminRoles', 'btnAdminSupplier',
    'btnAdminUser', 'btnAdminUserCost', 'btnAdminVat', 'btnDashboard', 'btnDoc', 'btnDocATT', 'btnDocAct',
    'btnDocFasi', 'btnDocLDT', 'btnDocOA', 'btnDocOFF', 'btnDocOutput', 'btnDocPGC', 'btnDocPLC', 'btnDocPQC',
    'btnDocSTRUM', 'btnDocVDR', 'btnDocVQPF', 'btnDocVda', 'btnJobAuto', 'btnJobBill', 'btnJobBillPro',
    'btnJobBillSupplier', 'btnJobCharge', 'btnJobHours', 'btnJobQuote', 'btnJobQuoteReport']) WITH ORDINALITY AS t(r, n)
ORDER BY n;

INSERT INTO an_role (role_name) VALUES ('Administrator');
INSERT INTO an_role_values (roleval_resource, roleval_role, roleval_enabled, roleval_readonly)
SELECT roleres_id, 1, true, false FROM an_role_resource ORDER BY roleres_id;

INSERT INTO an_user (usr_name, usr_surname, usr_username, usr_pwd, usr_pwdclear, usr_role, usr_title, usr_associate,
    usr_email, usr_abbreviation)
VALUES ('Admin', 'Admin', 'admin', md5('admin'), NULL, 1, '', false, '', 'ADM');
