-- Interface settings (by ID, store FDBH and till VAL2; -1 matches any) and the saved access token (ID 13: VAL5, VAL6).
CREATE TABLE POS_INTERFACE (
    ID INTEGER NOT NULL,
    NAME TEXT,
    APPKEY TEXT,
    APPSECRET TEXT,
    URL TEXT,
    FDBH TEXT,
    VAL1 TEXT,
    VAL2 TEXT,
    VAL3 TEXT,
    VAL4 TEXT,
    VAL5 TEXT,
    VAL6 TEXT
);
