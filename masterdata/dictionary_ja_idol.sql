-- Dictionary texts (ja) of the Idol scene, tag "idol".
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_Idol_BackgroundChangeConfirmDialogItem_1', 'Change the background?');
INSERT INTO m_dictionary VALUES ('ui_View_Idol_BackgroundChange_1', 'Background');
INSERT INTO m_dictionary VALUES ('ui_View_Idol_HeartLink_1', 'Heart link');
INSERT INTO m_dictionary VALUES ('ui_View_Idol_IdolStill_1', 'Stills');
INSERT INTO m_dictionary VALUES ('ui_View_Idol_IdolStill_3', 'How to get it');
INSERT INTO m_dictionary VALUES ('ui_View_Idol_IdolStill_4', 'Read episode {1} of the side story of {0}');
INSERT INTO m_dictionary VALUES ('ui_View_Idol_IdolSuit_1', 'Costume');
INSERT INTO m_dictionary VALUES ('ui_View_Idol_IdolSuit_3', 'Open the suit on the content board of {0}');
INSERT INTO m_dictionary VALUES ('ui_View_Idol_IdolSuit_4', 'How to get it');
INSERT INTO m_dictionary VALUES ('ui_View_Idol_IdolTop_2', '{0} love to the next rank');
INSERT INTO m_dictionary VALUES ('ui_View_Idol_IdolTop_3', 'Love {0}');
INSERT INTO m_dictionary VALUES ('ui_View_Idol_StillThumbnail_1', 'Still {0}');
