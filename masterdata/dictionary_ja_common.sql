-- Dictionary texts (ja) shared by the views, tag "common": keys common.{id}.
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_Common_Dialog_Item_2', 'x{0}');
