-- Dictionary texts (ja) of the notices, tag "notice": keys notice.{id}.
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('m_notice_published_date', '{0:yyyy/MM/dd HH:mm}');
INSERT INTO m_dictionary VALUES ('ui_View_Notice_NoticeDialogItem_1', 'お知らせ');
INSERT INTO m_dictionary VALUES ('ui_View_Notice_NoticeDialog_Message_1', '現在、アップデート情報はありません');
INSERT INTO m_dictionary VALUES ('ui_View_Notice_NoticeDialog_Message_2', '現在、不具合情報はありません');
INSERT INTO m_dictionary VALUES ('ui_View_Notice_NoticeDialog_Message_3', '現在、お知らせはありません');
