-- The POS tables that BenowIntegration reads, for the SQL Server stand-in (sqlserver.py).
create table addon_saas_config (addon_prod_code int, addon_service_user_id text, addon_passcode text);
insert into addon_saas_config values (719, 'medshop-benow', 'pass719'), (720, 'other-addon', 'pass720');
create table med_shop_mast (msm_default int, MSM_RAD_LIC_NO text);
insert into med_shop_mast values (0, 'MH-OLD-0001'), (1, 'MH-PUN-20B-118236');
create table counter_name (cn_ctr_code text, cn_sys_name text);
insert into counter_name values ('C01', 'COUNTER-1'), ('SERVE', 'POS-SERVER');
create table med_aud_header (audit_rowid int, mah_tran_user text);
insert into med_aud_header values (1, 'admin'), (2, 'cashier1');
