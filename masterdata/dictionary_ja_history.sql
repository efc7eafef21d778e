-- Dictionary texts (ja) of the histories, tag "history": keys history.{id}.
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('history_card_level_up', 'Level up');
INSERT INTO m_dictionary VALUES ('history_card_consumed_detail', '{0}: {1}');
INSERT INTO m_dictionary VALUES ('history_gacha_detail', '{0}: {1}');
INSERT INTO m_dictionary VALUES ('history_created_at', '{0}');
INSERT INTO m_dictionary VALUES ('history_item_unit_text_item_unit', '{0}{1}');
INSERT INTO m_dictionary VALUES ('history_item_unit_text_item_name_unit', '{0}{1}{2}');
INSERT INTO m_dictionary VALUES ('history_item_unit_text_free_item', 'Free {0}');
INSERT INTO m_dictionary VALUES ('history_item_unit_text_billing_item', 'Paid {0}');
INSERT INTO m_dictionary VALUES ('history_item_unit_text_billing_item_balance', 'Paid {0} left');
INSERT INTO m_dictionary VALUES ('history_info', '{0} {1} spent.');
INSERT INTO m_dictionary VALUES ('history_historyempty_message', 'No history yet.');
