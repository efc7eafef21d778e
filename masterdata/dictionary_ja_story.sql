-- Dictionary texts (ja) of the story select, tag "story".
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_SideStory_SideStoryEpisodeCell_2', 'Open it on the card''s content board.');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_SideStory_SideStoryEpisodeCell_3', 'Locked');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_SideStory_SideStoryEpisode_1', 'Side stories');
INSERT INTO m_dictionary VALUES ('ui_View_Story_SideStoryEpisode_1', 'Episode {0}');
