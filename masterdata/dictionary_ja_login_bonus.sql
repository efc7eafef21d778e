-- Dictionary texts (ja) of the login bonus, tag "login_bonus": the daily bonus pop-up's message.
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('m_login_bonus_description', 'ログインボーナス x{0}');
