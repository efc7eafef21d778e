-- Dictionary texts (ja) of the live, tag "live": the dialogs of a live whose life runs out (LiveDialogManager).
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_LivePerformance_Player_LiveDialogManager_5', 'Live failed');
INSERT INTO m_dictionary VALUES ('ui_View_LivePerformance_Player_LiveDialogManager_6', 'Recover the life with {0}?');
INSERT INTO m_dictionary VALUES ('ui_View_LivePerformance_Player_LiveDialogManager_7', 'Recover');
INSERT INTO m_dictionary VALUES ('ui_View_LivePerformance_Player_LiveDialogManager_8', 'Give up');
INSERT INTO m_dictionary VALUES ('ui_View_LivePerformance_Player_LiveDialogManager_13', 'Continue');
INSERT INTO m_dictionary VALUES ('ui_View_LivePerformance_Player_LiveDialogManager_14', 'Spend {1} {0} to recover the life?');
INSERT INTO m_dictionary VALUES ('ui_View_LivePerformance_Player_LiveDialogManager_15', 'Use {0}');
INSERT INTO m_dictionary VALUES ('ui_View_LivePerformance_Player_LiveDialogManager_16', 'Cancel');
INSERT INTO m_dictionary VALUES ('ui_View_LivePerformance_Player_LiveDialogManager_17', 'Not enough');
INSERT INTO m_dictionary VALUES ('ui_View_LivePerformance_Player_LiveDialogManager_18', 'Buy {0}?');
INSERT INTO m_dictionary VALUES ('ui_View_LivePerformance_Player_LiveDialogManager_19', 'Buy');
INSERT INTO m_dictionary VALUES ('ui_View_LivePerformance_Player_LiveDialogManager_20', 'Cancel');
