-- Dictionary texts (ja) of the info pop-ups, tag "info_trigger".
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_MissionReward', 'ミッション「{0}」達成！ 報酬 {1}x{2} をプレゼントボックスに送りました');
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_ReviewInduction_1', 'いつも遊んでくれてありがとう！ よかったらレビューを書いてください');
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_ReviewInduction_2', 'レビューする');
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_ReviewInduction_3', 'あとで');
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_ReviewInduction_4', 'レビューのお願い');
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_SuitUnLock', 'A new costume is unlocked!');
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_SideStoryUnLock', 'Side story {1} of {0} is unlocked!');
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_SideStoryUnLock_OneEpisodeOnly', 'The side story of {0} is unlocked!');
