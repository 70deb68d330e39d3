-- Stand-in rows of the version server, which can't be had. The launcher, the map engine and the
-- game are newer here than the programs report, so that the launcher finds updates for them.
CREATE USER IF NOT EXISTS 'garreno'@'localhost' IDENTIFIED BY 'YOUR_PASSWORD';
CREATE USER IF NOT EXISTS 'garreno'@'127.0.0.1' IDENTIFIED BY 'YOUR_PASSWORD';
GRANT SELECT ON GARRENO.* TO 'garreno'@'localhost';
GRANT SELECT ON GARRENO.* TO 'garreno'@'127.0.0.1';
REPLACE INTO GARRENO.Main (Name, Version) VALUES
    ('GARRENO_Launcher', '0.2.3'),
    ('GARRENO_ActivityEngine', '0.0.1'),
    ('GARRENO_MapEngine', '0.1.1'),
    ('GARRENO_ActivityEditor', '0.1.0'),
    ('DravaTix', '0.2.1'),
    ('BelraNix', '0.2.1');
