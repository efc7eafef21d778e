-- Dictionary texts (ja) of Home, tag "home".
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_Home_Mission_1', 'ミッション');
INSERT INTO m_dictionary VALUES ('ui_View_Home_Mission_2', 'MISSION');
