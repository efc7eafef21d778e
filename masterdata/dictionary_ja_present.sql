-- Dictionary texts (ja) of the present box, tag "present": keys present.{id}.
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('m_present_receive_title', 'Received');
INSERT INTO m_dictionary VALUES ('m_present_receive_page_item', '{0}{1} x{2}{3}');
INSERT INTO m_dictionary VALUES ('m_present_receive', 'Received {0}{1} x{2}{3}.');
INSERT INTO m_dictionary VALUES ('m_present_receive_page', 'Received:');
INSERT INTO m_dictionary VALUES ('ui_View_PresentBox_PresentBoxDialogItem_4', 'Receive the {0} presents of this page?');
INSERT INTO m_dictionary VALUES ('ui_View_PresentBox_PresentBoxDialogItem_6', 'Receive');
INSERT INTO m_dictionary VALUES ('ui_View_PresentBox_PresentBoxDialogItem_7', 'Receive all');
