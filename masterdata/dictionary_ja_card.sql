-- Dictionary texts (ja) of the cards, tag "card": keys card.{id}.
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_DM_SelmeVelDM_ItemDM_GetCardItemNameWithRarity_1', '[{0}] {1} {2}');
INSERT INTO m_dictionary VALUES ('ui_View_Card_DeckEdit_1', 'A deck without a center card cannot be the main deck.');
INSERT INTO m_dictionary VALUES ('ui_View_Card_DeckEdit_2', '{0} is now the main deck.');
INSERT INTO m_dictionary VALUES ('ui_View_Card_DeckEdit_3', 'Main deck');
INSERT INTO m_dictionary VALUES ('ui_View_Card_DeckEdit_4', 'Main deck');
INSERT INTO m_dictionary VALUES ('card_medal_after_amount_preview_1', '{0} (+{1})');
INSERT INTO m_dictionary VALUES ('card_medal_after_amount_preview_2', '{0}');
