-- The database of the error-log service; ./start applies it when LICENS_KEYS is missing.
CREATE ROLE licens_keys LOGIN PASSWORD '<db-password>';
CREATE DATABASE "LICENS_KEYS" OWNER licens_keys;
\connect "LICENS_KEYS"
SET ROLE licens_keys;
CREATE TABLE error_log (
    id serial PRIMARY KEY,
    version text,
    licens_name text,
    licens_key text,
    computer text,
    user_name text,
    user_id int,
    accounting_name text,
    accounting_id int,
    database_name text,
    text text,
    error_location text,
    error_message text,
    error_datetime timestamp
);
