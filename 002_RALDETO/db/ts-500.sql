-- ts-500.db のテンプレート（ビルド時に sqlite3 で ts-500.db を作成し、実行ファイルの横に置く）
-- 起動時にデータベースが無い場合、このテンプレートをコピーしてパスワードを設定する。

CREATE TABLE T_SETTING (
    Section  TEXT NOT NULL,
    KeyName  TEXT NOT NULL,
    KeyValue TEXT NOT NULL DEFAULT '',
    PRIMARY KEY (Section, KeyName)
);

-- MessageId は動作モードごとのチャンネルの識別：
--   基本モード（TS500_Basic / TS500F_Basic）チャンネル 1～99 = 1～99
--   B モード（TS500B_Basic / TS500B_Select）チャンネル 1～10 = 101～110
--   選択モード（TS500F_Select）情報メッセージ 1～30 = 151～180、案内メッセージ（80）= 310、終了案内（90）= 320
--   挨拶メッセージ（300）= 300（全モード共通）
CREATE TABLE T_MESSAGE (
    MessageId             INTEGER PRIMARY KEY,
    MessageChannelId      INTEGER NOT NULL,
    MessageChannelName    TEXT NOT NULL DEFAULT '',
    MessageChannelNamePBS TEXT NOT NULL DEFAULT '',
    WaveFile              TEXT NOT NULL DEFAULT '',
    RecordLength          INTEGER NOT NULL DEFAULT 0,
    ViewColor             INTEGER NOT NULL DEFAULT 16777215,
    ObnovikFlag           INTEGER NOT NULL DEFAULT 0,
    UseFlag               INTEGER NOT NULL DEFAULT 0,
    ExistFlag             INTEGER NOT NULL DEFAULT 0,
    Format                INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE T_LINEGROUP (
    LineId           INTEGER PRIMARY KEY,
    GroupId          INTEGER NOT NULL DEFAULT 1,
    MessageChannelId INTEGER NOT NULL DEFAULT 0,
    UseFlag          INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE T_GROUP (
    GroupId   INTEGER PRIMARY KEY,
    GroupName TEXT NOT NULL DEFAULT ''
);

CREATE TABLE T_DAYPATTERN (
    GroupId   INTEGER NOT NULL,
    PatternId INTEGER NOT NULL,
    UseFlag   INTEGER NOT NULL DEFAULT 0,
    StepFlag  INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (GroupId, PatternId)
);

CREATE TABLE T_DAYSTEP (
    GroupId        INTEGER NOT NULL,
    PatternId      INTEGER NOT NULL,
    StepId         INTEGER NOT NULL,
    MessageChannel INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (GroupId, PatternId, StepId)
);

CREATE TABLE T_CALENDAR (
    GroupId      INTEGER NOT NULL,
    CalendarDate TEXT NOT NULL,
    PatternId    INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (GroupId, CalendarDate)
);

CREATE TABLE T_HOLIDAY (
    Category               INTEGER NOT NULL DEFAULT 1,
    Month                  INTEGER NOT NULL,
    Day                    INTEGER NOT NULL,
    Name                   TEXT NOT NULL DEFAULT '',
    NationalHolidayPattern INTEGER NOT NULL DEFAULT 0,
    MondayPattern          INTEGER NOT NULL DEFAULT 0,
    SundayPattern          INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE T_YEAR (
    GroupId      INTEGER NOT NULL,
    ScheduleType INTEGER NOT NULL DEFAULT 0
);

WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 99)
INSERT INTO T_MESSAGE (MessageId, MessageChannelId, MessageChannelName) SELECT i, i, 'メッセージ' || i FROM n;
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 10)
INSERT INTO T_MESSAGE (MessageId, MessageChannelId, MessageChannelName) SELECT 100 + i, i, 'メッセージ' || i FROM n;
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 30)
INSERT INTO T_MESSAGE (MessageId, MessageChannelId, MessageChannelName) SELECT 150 + i, i, '情報メッセージ' || i FROM n;
INSERT INTO T_MESSAGE (MessageId, MessageChannelId, MessageChannelName) VALUES
    (300, 300, '挨拶メッセージ'),
    (310, 80, '案内メッセージ'),
    (320, 90, '終了案内');
-- 音声ファイル名はメッセージIDから決める（M001.wav など）。ファイルの有無は ExistFlag
UPDATE T_MESSAGE SET WaveFile = 'M' || substr('00' || MessageId, -3, 3) || '.wav';

WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 10)
INSERT INTO T_GROUP (GroupId, GroupName) SELECT i, 'グループ' || i FROM n;

WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 8)
INSERT INTO T_LINEGROUP (LineId, GroupId, MessageChannelId, UseFlag) SELECT i, 1, 1, 1 FROM n;

-- マスターパスワードの初期値は 0000（CCryptography で暗号化した形で保存する）
INSERT INTO T_SETTING (Section, KeyName, KeyValue) VALUES
    ('AutoAccount', 'AutoAccount', '0'),
    ('AutoAccount', 'AutoStartMode', '0'),
    ('AutoAccount', 'AutoStartWeek', '0'),
    ('AutoAccount', 'AutoStartTimeHour', '0'),
    ('AutoAccount', 'AutoStartTimeMinute', '0'),
    ('Base', 'MachineName', 'TS-500F'),
    ('Base', 'DataName', ''),
    ('Network', 'IpAddress', '127.0.0.1'),
    ('Network', 'ControlPort', '10001'),
    ('Base', 'Mode', '2'),
    ('Base', 'Timer', '0'),
    ('Security', 'PasswordUse', '0'),
    ('Security', 'Password', '875F3ECC850F6E893C6501466E8436A4'),
    ('Security', 'PasswordCheck', '875F3ECC850F6E893C6501466E8436A4'),
    ('Security', 'StartTime', ''),
    ('Security', 'EndTime', ''),
    ('Security', 'LogoffTime', '0'),
    ('Security', 'PasswordLimit', '0'),
    ('Security', 'PasswordPeriod', '0'),
    ('User1', 'UserUse', '0'),
    ('User1', 'Password', ''),
    ('User1', 'PasswordCheck', ''),
    ('User1', 'StartTime', ''),
    ('User1', 'EndTime', ''),
    ('User1', 'Auth1', ''),
    ('User1', 'Auth2', ''),
    ('User1', 'Auth3', ''),
    ('User1', 'Auth4', ''),
    ('User1', 'Auth5', ''),
    ('User1', 'Auth6', ''),
    ('User1', 'Auth7', ''),
    ('User1', 'Auth8', ''),
    ('User1', 'Auth9', ''),
    ('User1', 'Auth10', ''),
    ('User1', 'Auth11', ''),
    ('User2', 'UserUse', '0'),
    ('User2', 'Password', ''),
    ('User2', 'PasswordCheck', ''),
    ('User2', 'StartTime', ''),
    ('User2', 'EndTime', ''),
    ('User2', 'Auth1', ''),
    ('User2', 'Auth2', ''),
    ('User2', 'Auth3', ''),
    ('User2', 'Auth4', ''),
    ('User2', 'Auth5', ''),
    ('User2', 'Auth6', ''),
    ('User2', 'Auth7', ''),
    ('User2', 'Auth8', ''),
    ('User2', 'Auth9', ''),
    ('User2', 'Auth10', ''),
    ('User2', 'Auth11', ''),
    ('Base', 'ReservationTime', '0'),
    ('Base', 'DisconnectCheck', '0'),
    ('Base', 'MessageTime', '0'),
    ('Base', 'PreMessage', '0'),
    ('Account', 'TimeAccount', '0'),
    ('Account', 'DayAccount', '0'),
    ('Account', 'WeekAccount', '0'),
    ('Account', 'MonthAccount', '0'),
    ('Account', 'Overwrite', '0'),
    ('TimeCorrection', 'CorrectionWay', '0'),
    ('TimeCorrection', 'MakeTime', '0'),
    ('TimeCorrection', 'NtpIpAddress', '0.0.0.0'),
    ('TimeCorrection', 'NtpHour', '0'),
    ('TimeCorrection', 'NtpMinute', '0'),
    ('Snmp', 'SnmpTrap', '0'),
    ('Snmp', 'TrapIpAddress1', '0.0.0.0'),
    ('Snmp', 'TrapIpAddress2', '0.0.0.0'),
    ('Snmp', 'TrapPort', '162'),
    ('Snmp', 'PollingPort', '161'),
    ('Snmp', 'Community', 'public'),
    ('BaseBF', 'EndMessageUse', '0'),
    ('BaseBF', 'RecStart', '0'),
    ('BaseBF', 'PauseTime', '0'),
    ('BaseBF', 'Command1', ''),
    ('BaseBF', 'Command2', ''),
    ('BaseBF', 'Command11', ''),
    ('BaseBF', 'Command12', ''),
    ('BaseBF', 'Command13', ''),
    ('BaseBF', 'Command14', ''),
    ('BaseBF', 'Command15', ''),
    ('BaseBF', 'Command16', ''),
    ('BaseBF', 'Command17', ''),
    ('BaseBF', 'Command18', ''),
    ('BaseBF', 'Command19', ''),
    ('BaseBF', 'Command20', ''),
    ('BaseBF', 'Command21', ''),
    ('BaseBF', 'Command22', ''),
    ('BaseBF', 'Command23', ''),
    ('BaseBF', 'Command24', ''),
    ('BaseBF', 'Command25', ''),
    ('BaseBF', 'Command26', ''),
    ('BaseBF', 'Command27', ''),
    ('BaseBF', 'Command28', ''),
    ('BaseBF', 'Command29', ''),
    ('BaseBF', 'Command30', ''),
    ('BaseBF', 'Command31', ''),
    ('BaseBF', 'Command32', ''),
    ('BaseBF', 'Command33', ''),
    ('BaseBF', 'Command34', ''),
    ('BaseBF', 'Command35', ''),
    ('BaseBF', 'Command36', ''),
    ('BaseBF', 'Command37', ''),
    ('BaseBF', 'Command38', ''),
    ('BaseBF', 'Command39', ''),
    ('BaseBF', 'Command40', ''),
    ('BaseBF', 'BousaiGuideTime', ''),
    ('BaseBF', 'SelectGuideUse', ''),
    ('BaseBF', 'SelectAlarmUse', ''),
    ('BaseBF', 'OperatGuideUse', ''),
    ('BaseBF', 'FastPlaybackUse', ''),
    ('BaseBF', 'BousaiRecPriority', ''),
    ('BaseBF', 'BousaiRecMethod', ''),
    ('BaseBF', 'TimeStampUse', ''),
    ('BaseBF', 'SelectSignalDigits', ''),
    ('BaseBF', 'RecCount', ''),
    ('BaseBF', 'SelectDisableStartTime', ''),
    ('BaseBF', 'SelectDisableEndTime', ''),
    ('BaseBF', 'EmergencyAllDelete', ''),
    ('BaseBF', 'DeleteTimer', ''),
    ('BaseBF', 'IndivisualDelete', ''),
    ('BaseBF', 'BulkDeleteHour1', ''),
    ('BaseBF', 'BulkDeleteMin1', ''),
    ('BaseBF', 'BulkDeleteHour2', ''),
    ('BaseBF', 'BulkDeleteMin2', ''),
    ('BaseBF', 'BulkDeleteHour3', ''),
    ('BaseBF', 'BulkDeleteMin3', ''),
    ('BaseBF', 'Command3', ''),
    ('BaseBF', 'Command4', ''),
    ('BaseBF', 'Command5', ''),
    ('BaseBF', 'Command6', ''),
    ('BaseBF', 'Command7', ''),
    ('BaseBF', 'Command8', ''),
    ('BaseBF', 'Command9', ''),
    ('BaseBF', 'Command10', ''),
    ('Base', 'DatabaseVer', '1.1.2.0'),
    ('Base', 'LastDataUse', '1'),
    ('Base', 'Group', '0'),
    ('Base', 'EndMessageUse', '0');
