-- Dictionary texts (ja) of the story select, tag "story".
CREATE TABLE m_dictionary (id TEXT NOT NULL PRIMARY KEY, message TEXT NOT NULL);
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_SideStory_SideStoryEpisodeCell_2', 'Open it on the card''s content board.');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_SideStory_SideStoryEpisodeCell_3', 'Locked');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_SideStory_SideStoryEpisode_1', 'Side stories');
INSERT INTO m_dictionary VALUES ('ui_View_Story_SideStoryEpisode_1', 'Episode {0}');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_EventStory_TimeFormate', '{0:yyyy/MM/dd}');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_EventStory_EventStoryChapter_1', 'Event stories');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_EventStory_EventStoryChapter_3', 'All');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_EventStory_EventStoryEpisode_1', 'Event story');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_EventStory_EventStoryEpisode_2', 'Event keys: {0}');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_EventStory_EventStoryEpisode_3', 'Open it for {0}{1}{2}? (held: {3})');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_EventStory_EventStoryEpisode_8', 'Open the episode');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_EventStory_EventStoryEpisode_10', 'Reach its event points to open it.');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_EventStory_EventStoryEpisodeCell_1', 'Episode {0}');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_EventStory_EventStoryEpisode_6', 'Not enough event keys.');
INSERT INTO m_dictionary VALUES ('ui_View_StorySelect_EventStory_EventStoryEpisode_13', 'Cannot open');
INSERT INTO m_dictionary VALUES ('story_main_point_name', 'Story key');
