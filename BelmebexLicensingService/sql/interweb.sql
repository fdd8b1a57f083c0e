-- Schema of the licensing service's database `interweb` (MariaDB), with the tables and columns
-- that Dalc/LicensingServiceDalc.cs reads. No rows ship: a serial is known only once a row puts it in.

-- Licences: one row a serial.
CREATE TABLE IF NOT EXISTS product_license (
	serial VARCHAR(64) NOT NULL,
	is_active BOOLEAN NOT NULL,
	seat_count INT NOT NULL,
	yearly_license BOOLEAN NOT NULL,
	end_date DATETIME NULL
);

-- MasterSpec customers. masterspec_list holds a byte per eight library bits, the first byte least
-- significant (bit n of the list is library product_mslibrary.bit = n).
CREATE TABLE IF NOT EXISTS customer_customer (
	serial_masterspec VARCHAR(64) NOT NULL,
	masterspec_list VARBINARY(255) NOT NULL,
	masterspec_yearly BOOLEAN NOT NULL,
	masterspec_end_date DATETIME NULL
);

-- MasterSpec libraries. section_list is a comma-separated list of product_mssection ids.
CREATE TABLE IF NOT EXISTS product_mslibrary (
	bit INT NOT NULL,
	form_type VARCHAR(16) NOT NULL,
	name VARCHAR(128) NOT NULL,
	section_list TEXT NOT NULL
);

-- MasterSpec sections, e.g. section_number "012100".
CREATE TABLE IF NOT EXISTS product_mssection (
	id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	section_number VARCHAR(16) NOT NULL
);
