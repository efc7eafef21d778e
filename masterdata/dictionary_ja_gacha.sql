-- Dictionary texts (ja) of the Gacha scene, tag "gacha".
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_Gacha_GachaCard_info', '{0} {2}');
INSERT INTO m_dictionary VALUES ('m_gacha_confirm_description', 'Draw {4} for {0}{1} {2}{3}?');
INSERT INTO m_dictionary VALUES ('ui_View_Gacha_GachaDrawButton_1', 'Not enough paid Prism');
INSERT INTO m_dictionary VALUES ('ui_View_Gacha_GachaDrawButton_2', 'Not enough paid {0}: {1}{2} short, you hold {3}{4}. Buy some in the shop?');
INSERT INTO m_dictionary VALUES ('ui_View_Gacha_GachaDrawButton_3', 'Not enough Prism');
INSERT INTO m_dictionary VALUES ('ui_View_Gacha_GachaDrawButton_4', '{0}{1} short. Buy some in the shop?');
INSERT INTO m_dictionary VALUES ('ui_View_Gacha_GachaDrawButton_5', 'Not enough to draw');
INSERT INTO m_dictionary VALUES ('ui_View_Gacha_GachaDrawButton_6', '{0}{1} short.');
INSERT INTO m_dictionary VALUES ('ui_View_Gacha_GachaDrawButton_7', 'Shop');
INSERT INTO m_dictionary VALUES ('ui_View_Gacha_GachaDrawButton_8', 'Cannot draw');
