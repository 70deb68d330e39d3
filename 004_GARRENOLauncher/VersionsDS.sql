-- The version server's schema: one row per component with the newest version published.
CREATE DATABASE IF NOT EXISTS GARRENO;
CREATE TABLE IF NOT EXISTS GARRENO.Main (
    Name VARCHAR(64) NOT NULL PRIMARY KEY,
    Version VARCHAR(16) NOT NULL
);
