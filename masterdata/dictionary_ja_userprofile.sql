-- Dictionary texts (ja) of the profile's dialogs, tag "userprofile".
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_Common_DialogItem_UserDetailDialogItem_1', '名前の変更');
INSERT INTO m_dictionary VALUES ('ui_View_Common_DialogItem_UserDetailDialogItem_2', '名前を「{0}」に変更しました');
INSERT INTO m_dictionary VALUES ('ui_View_Common_DialogItem_UserDetailDialogItem_3', 'エラー');
INSERT INTO m_dictionary VALUES ('ui_View_UserProfile_BirthDayConfirmDialogItem_1', '誕生日の設定');
INSERT INTO m_dictionary VALUES ('ui_View_UserProfile_BirthDayConfirmDialogItem_2', '誕生日を{0}月{1}日に設定しました');
INSERT INTO m_dictionary VALUES ('ui_View_UserProfile_BirthDayConfirmDialogItem_4', '入力エラー');
