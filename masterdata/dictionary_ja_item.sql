-- Dictionary texts (ja) of the items, tag "item": keys item.{id}.
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('item_name_sns_coin', 'Prism');
INSERT INTO m_dictionary VALUES ('item_detail_sns_coin', 'Spend it on the gacha and in the shop.');
INSERT INTO m_dictionary VALUES ('inline_prism', '<prism>');
INSERT INTO m_dictionary VALUES ('sns_coin_unit', '');
INSERT INTO m_dictionary VALUES ('story_event_point_unit', '');
INSERT INTO m_dictionary VALUES ('item_inline_image_tag_medal_silver_small', '<medal1>');
INSERT INTO m_dictionary VALUES ('item_inline_image_tag_medal_gold_small', '<medal2>');
INSERT INTO m_dictionary VALUES ('item_inline_image_tag_medal_premier_small', '<medal3>');
