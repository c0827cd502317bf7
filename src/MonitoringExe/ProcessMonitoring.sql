-- One row a run of a monitored program. EndTime and SMSTime stay '' until the run ends or is
-- reported; Form1 reads EndTime at index 9 and SMSTime at index 10.
CREATE TABLE ProcessMonitoring (
    ClientAlias TEXT NOT NULL,
    ExeName TEXT NOT NULL,
    Project TEXT NOT NULL,
    LogFilePath TEXT NOT NULL DEFAULT '',
    Date TEXT NOT NULL,
    StartTime TEXT NOT NULL,
    EstimatedEndTime TEXT NOT NULL DEFAULT '',
    MessageType TEXT NOT NULL,
    Message TEXT NOT NULL DEFAULT '',
    EndTime TEXT NOT NULL DEFAULT '',
    SMSTime TEXT NOT NULL DEFAULT ''
);
