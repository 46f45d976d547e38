-- Schema and first data of the AuditTrail database (MariaDB). Loading it again starts afresh.
DROP DATABASE IF EXISTS audittrail;
CREATE DATABASE audittrail;
CREATE USER IF NOT EXISTS 'audittrail'@'localhost' IDENTIFIED BY 'DB_PASSWORD';
CREATE USER IF NOT EXISTS 'audittrail'@'127.0.0.1' IDENTIFIED BY 'DB_PASSWORD';
GRANT ALL PRIVILEGES ON audittrail.* TO 'audittrail'@'localhost';
GRANT ALL PRIVILEGES ON audittrail.* TO 'audittrail'@'127.0.0.1';
USE audittrail;

CREATE TABLE users (
  sid INT AUTO_INCREMENT PRIMARY KEY,
  login_id VARCHAR(50) NOT NULL UNIQUE,
  password VARCHAR(64) NOT NULL,
  is_active BOOLEAN NOT NULL DEFAULT TRUE,
  user_name VARCHAR(100) NOT NULL DEFAULT '',
  email VARCHAR(100) NOT NULL DEFAULT '',
  department VARCHAR(100) NOT NULL DEFAULT '',
  designation VARCHAR(100) NOT NULL DEFAULT '',
  modified_date DATETIME NOT NULL
);

CREATE TABLE roles (
  sid INT AUTO_INCREMENT PRIMARY KEY,
  role_name VARCHAR(50) NOT NULL UNIQUE
);

CREATE TABLE user_roles (
  user_sid INT NOT NULL,
  role_sid INT NOT NULL,
  PRIMARY KEY (user_sid, role_sid)
);

-- Every password a user has had, the newest last; a new password is checked against it.
CREATE TABLE user_passwords (
  sid INT AUTO_INCREMENT PRIMARY KEY,
  user_id INT NOT NULL,
  old_password VARCHAR(64) NOT NULL,
  modified_date DATETIME NOT NULL
);

CREATE DEFINER = 'audittrail'@'localhost' TRIGGER users_password_history AFTER UPDATE ON users FOR EACH ROW
  INSERT INTO user_passwords (user_id, old_password, modified_date)
  SELECT NEW.sid, NEW.password, NEW.modified_date FROM DUAL WHERE NEW.password <> OLD.password;

-- Which activities (enumActivity values) each role may do.
CREATE TABLE role_activity (
  activity_id INT NOT NULL,
  role_sid INT NOT NULL,
  is_active BOOLEAN NOT NULL DEFAULT FALSE,
  PRIMARY KEY (activity_id, role_sid)
);

CREATE TABLE configuration (
  sid INT AUTO_INCREMENT PRIMARY KEY,
  password_expiry_days INT NOT NULL,
  complex_password_enable BOOLEAN NOT NULL,
  max_pwd_fail_count INT NOT NULL,
  max_last_repeat_pwd_count INT NOT NULL,
  auto_logout_time_interval INT NOT NULL
);

CREATE TABLE current_status (
  sid INT AUTO_INCREMENT PRIMARY KEY,
  login_id VARCHAR(50) NULL,
  last_activity_time DATETIME NOT NULL
);

CREATE TABLE audit_trail (
  sid INT AUTO_INCREMENT PRIMARY KEY,
  activity_id INT NOT NULL,
  activity_time DATETIME NOT NULL,
  user_id INT NOT NULL,
  new_value TEXT,
  old_value TEXT,
  remark TEXT,
  INDEX (activity_time)
);

INSERT INTO roles (role_name) VALUES ('Administrator'), ('Supervisor'), ('Operator');
-- enumActivity runs from 0 (Signout) to 23 (COMMENTS); the administrator may do all of them.
INSERT INTO role_activity (activity_id, role_sid, is_active)
  SELECT seq, r.sid, r.role_name = 'Administrator' FROM seq_0_to_23, roles r;
INSERT INTO configuration (password_expiry_days, complex_password_enable, max_pwd_fail_count, max_last_repeat_pwd_count, auto_logout_time_interval)
  VALUES (90, TRUE, 3, 3, 0);
INSERT INTO current_status (login_id, last_activity_time) VALUES (NULL, NOW());
-- admin's first password is Admin@123 (stored as the Base64 MD5 hash UserADO computes).
INSERT INTO users (login_id, password, is_active, user_name, modified_date)
  VALUES ('admin', 'DnUXFB+1PyHuQ5s1W1odCg==', TRUE, 'Administrator', NOW());
INSERT INTO user_roles (user_sid, role_sid) SELECT u.sid, r.sid FROM users u, roles r WHERE u.login_id = 'admin' AND r.role_name = 'Administrator';
INSERT INTO user_passwords (user_id, old_password, modified_date) SELECT sid, password, modified_date FROM users WHERE login_id = 'admin';
