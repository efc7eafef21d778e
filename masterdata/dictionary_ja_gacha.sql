-- Dictionary texts (ja) of the Gacha scene, tag "gacha".
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_Gacha_GachaCard_info', '{0} {2}');
INSERT INTO m_dictionary VALUES ('m_gacha_confirm_description', 'Draw {4} for {0}{1} {2}{3}?');
