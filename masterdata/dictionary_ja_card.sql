-- Dictionary texts (ja) of the cards, tag "card": keys card.{id}.
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_DM_SelmeVelDM_ItemDM_GetCardItemNameWithRarity_1', '[{0}] {1} {2}');
