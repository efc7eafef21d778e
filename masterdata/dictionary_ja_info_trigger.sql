-- Dictionary texts (ja) of the info pop-ups, tag "info_trigger".
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_MissionReward', 'ミッション「{0}」達成！ 報酬 {1}x{2} をプレゼントボックスに送りました');
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_ReviewInduction_1', 'いつも遊んでくれてありがとう！ よかったらレビューを書いてください');
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_ReviewInduction_2', 'レビューする');
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_ReviewInduction_3', 'あとで');
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_ReviewInduction_4', 'レビューのお願い');
