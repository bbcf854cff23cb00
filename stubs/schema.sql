-- The tables and columns of the Cylerio database that the library's SQL names.
-- The web server's stand-in (WebServer.cs) makes its database from this file at its start.
CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY, SerialNo TEXT);
CREATE TABLE Activation (OrderID INTEGER);
CREATE TABLE [UPDATE] (ProductID INTEGER, Version TEXT, Type TEXT, URL TEXT);
