-- The game's local database as shipped: byte values by key (DBManager).
-- Bundles are placeholder text (== assetName [@Type], then one line per node).
CREATE TABLE data (key TEXT PRIMARY KEY, value BLOB NOT NULL);

-- AppConst.strDBVersion; another version makes the game copy this file again.
INSERT INTO data VALUES ('versionid', CAST('1' AS BLOB));

-- Shared pictures (ImageManger.LoadDependImage) and picture bundles (LoadImageAb, LoadImage2).
INSERT INTO data VALUES ('newui', CAST('# shared UI pictures' AS BLOB));
INSERT INTO data VALUES ('heroicon', CAST('# hero icons' AS BLOB));
INSERT INTO data VALUES ('equip_material', CAST('# equipment and material icons' AS BLOB));
INSERT INTO data VALUES ('uipic', CAST('# UI pictures' AS BLOB));
INSERT INTO data VALUES ('item', CAST('# item icons' AS BLOB));
INSERT INTO data VALUES ('mapback', CAST('# world map backgrounds' AS BLOB));
INSERT INTO data VALUES ('shop_pic', CAST('# shop pictures' AS BLOB));
INSERT INTO data VALUES ('worldbuild', CAST('# world map buildings' AS BLOB));
INSERT INTO data VALUES ('flag', CAST('# flags' AS BLOB));
INSERT INTO data VALUES ('build', CAST('# city buildings
== build_30_1 @Sprite' AS BLOB));

-- Prefabs and effects loaded during the start (GameManager.PreLoadFun, LoadingFirst).
INSERT INTO data VALUES ('buildboard_pic', CAST('== buildboard_pic
buildboard_pic | | RectTransform' AS BLOB));
INSERT INTO data VALUES ('buildboard_text', CAST('== buildboard_text
buildboard_text | | RectTransform' AS BLOB));
INSERT INTO data VALUES ('effectfile', CAST('# effects' AS BLOB));
INSERT INTO data VALUES ('uieffect', CAST('# UI effects' AS BLOB));
INSERT INTO data VALUES ('guideroot', CAST('== GuideRoot
GuideRoot | | RectTransform NoviceGuideCtr
GuideRoot/GuideCover | active=0 | RectTransform Image BoxCollider Button
GuideRoot/GuideCover/MsgObj
GuideRoot/GuideCover/MsgObj/RMsg
GuideRoot/GuideCover/MsgObj/RMsg/bg
GuideRoot/GuideCover/MsgObj/RMsg/bg/Rplayer | | Image
GuideRoot/GuideCover/MsgObj/RMsg/bg/ChatText | | Text TypeWriteText
GuideRoot/GuideCover/MsgObj/LMsg
GuideRoot/GuideCover/MsgObj/LMsg/bg
GuideRoot/GuideCover/MsgObj/LMsg/bg/Lplayer | | Image
GuideRoot/GuideCover/MsgObj/LMsg/bg/ChatText | | Text TypeWriteText
GuideRoot/GuideCover/kuang | | RectTransform Button
GuideRoot/GuideCover/Finger | | RectTransform
GuideRoot/GuideCover/FingerBuildObj | | RectTransform
GuideRoot/GuideCover/buildcover' AS BLOB));
