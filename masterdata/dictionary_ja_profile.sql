-- Dictionary texts (ja) of the profile, tag "profile".
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('profile_birthday_format', '{0}月{1}日');
INSERT INTO m_dictionary VALUES ('profile_birth_day_no_setting', '未設定');
INSERT INTO m_dictionary VALUES ('profile_birth_month_error', '月が正しくありません');
INSERT INTO m_dictionary VALUES ('profile_birth_day_error', '日が正しくありません');
INSERT INTO m_dictionary VALUES ('profile_error_massage_blank_word_user_name', '名前を入力してください');
