-- Dictionary texts (ja) of the heart links, tag "friendship".
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('next_stage_friendship_point', '{0} to the next rank');
INSERT INTO m_dictionary VALUES ('total_friendship_point', 'Heart link {0}');
