-- Dictionary texts (ja) of the shop, tag "shop": keys shop.{id}.
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_Shop_ShopItem_2', 'The purchase failed.');
INSERT INTO m_dictionary VALUES ('m_shop_snscoin_unite', '{0}{1}');
INSERT INTO m_dictionary VALUES ('m_shop_medal_unite', '{0}{1}');
INSERT INTO m_dictionary VALUES ('ui_View_Shop_BillingUserItem', 'Free {0}{2} / paid {1}{2}');
INSERT INTO m_dictionary VALUES ('m_shop_product_multi_preview_title', 'Purchase');
INSERT INTO m_dictionary VALUES ('m_shop_product_multi_preview_sns_coin_confirm_message', 'Buy {0} for {1}{2}? (paid {1}{3} / free {1}{4})');
INSERT INTO m_dictionary VALUES ('m_shop_product_multi_preview_billing_sns_coin_confirm_message', 'Buy {0} for {1}{2}? (paid {1}{3})');
INSERT INTO m_dictionary VALUES ('m_shop_product_multi_preview_item_list', '{0}{1} x{2}{3}');
INSERT INTO m_dictionary VALUES ('ui_View_Shop_BuyMessage_1', 'Purchase complete');
INSERT INTO m_dictionary VALUES ('m_shop_buy', 'You bought {0}.');
INSERT INTO m_dictionary VALUES ('ui_View_Shop_FailureMessage_1', 'Cannot buy');
INSERT INTO m_dictionary VALUES ('m_shop_dont_have_enough_sns_coin', 'Not enough {0}.');
INSERT INTO m_dictionary VALUES ('m_shop_dont_have_enough_medal', 'Not enough {0}.');
