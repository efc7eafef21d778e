-- The asset database of the stand-in server (asset bundles are off in the Player unless --asset-bundles): where each
-- asset lies in which pack, the packs of each package (the main package's one pack is blank: the server holds no art),
-- the sound sheet and movie packs. Read by SelmeVel.AssetMasterData.
CREATE TABLE m_asset (path TEXT NOT NULL, pack_name TEXT NOT NULL, head INTEGER NOT NULL, size INTEGER NOT NULL, key1 INTEGER NOT NULL, key2 INTEGER NOT NULL);
CREATE TABLE m_asset_dependency (path TEXT NOT NULL, dependency TEXT NOT NULL);
CREATE TABLE m_sound_pack (sheet_name TEXT NOT NULL, acb_pack_name TEXT, awb_pack_name TEXT);
CREATE TABLE m_movie_pack (movie_id TEXT NOT NULL, pack_name TEXT NOT NULL);
CREATE TABLE m_package (package_key TEXT NOT NULL, version TEXT NOT NULL);
CREATE TABLE m_pack (pack_name TEXT NOT NULL, package_key TEXT NOT NULL, file_size INTEGER NOT NULL);
INSERT INTO m_package VALUES ('main', '1');
INSERT INTO m_pack VALUES ('main_1', 'main', 0);
