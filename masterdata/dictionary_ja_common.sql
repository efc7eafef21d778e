-- Dictionary texts (ja) shared by the views, tag "common": keys common.{id}.
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_Common_Dialog_Item_2', 'x{0}');
INSERT INTO m_dictionary VALUES ('before_xx_minute', '{0}分前');
INSERT INTO m_dictionary VALUES ('before_xx_hour', '{0}時間前');
INSERT INTO m_dictionary VALUES ('before_xx_day', '{0}日前');
INSERT INTO m_dictionary VALUES ('more_than_a_month_ago', '1ヶ月以上前');
INSERT INTO m_dictionary VALUES ('ui_View_Common_UserDetail_UserDetailDialogItem_1', '{0}位');
INSERT INTO m_dictionary VALUES ('ui_View_Common_UserDetail_UserDetailDialogItem_2', '{0}回');
INSERT INTO m_dictionary VALUES ('ui_View_Common_SystemMessageDialog_1', 'お知らせ');
INSERT INTO m_dictionary VALUES ('ui_View_Common_SystemMessageDialog_2', 'データが更新されました。タイトルに戻ります。');
