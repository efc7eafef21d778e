-- Dictionary texts (ja) of the info triggers (what opened shows after a job), tag "info_trigger".
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_SuitUnLock', 'A new costume is unlocked!');
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_SideStoryUnLock', 'Side story {1} of {0} is unlocked!');
INSERT INTO m_dictionary VALUES ('ui_View_InfoTrigger_SideStoryUnLock_OneEpisodeOnly', 'The side story of {0} is unlocked!');
