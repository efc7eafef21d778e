-- Dictionary texts (ja) of the shop, tag "shop": keys shop.{id}.
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_Shop_ShopItem_2', 'The purchase failed.');
INSERT INTO m_dictionary VALUES ('m_shop_snscoin_unite', '{0}{1}');
INSERT INTO m_dictionary VALUES ('m_shop_medal_unite', '{0}{1}');
INSERT INTO m_dictionary VALUES ('ui_View_Shop_BillingUserItem', 'Free {0}{2} / paid {1}{2}');
