-- The game's local database as shipped: byte values by key (DBManager).
-- Bundles are placeholder text (== assetName [@Type], then one line per node).
CREATE TABLE data (key TEXT PRIMARY KEY, value BLOB NOT NULL);

-- AppConst.strDBVersion; another version makes the game copy this file again.
INSERT INTO data VALUES ('versionid', CAST('1' AS BLOB));

-- Shared pictures (ImageManger.LoadDependImage) and picture bundles (LoadImageAb, LoadImage2).
INSERT INTO data VALUES ('newui', CAST('# shared UI pictures
== icon_gold @Sprite' AS BLOB));
INSERT INTO data VALUES ('heroicon', CAST('# hero icons' AS BLOB));
INSERT INTO data VALUES ('equip_material', CAST('# equipment and material icons' AS BLOB));
INSERT INTO data VALUES ('uipic', CAST('# UI pictures' AS BLOB));
INSERT INTO data VALUES ('item', CAST('# item icons' AS BLOB));
INSERT INTO data VALUES ('mapback', CAST('# world map backgrounds' AS BLOB));
INSERT INTO data VALUES ('shop_pic', CAST('# shop pictures' AS BLOB));
INSERT INTO data VALUES ('worldbuild', CAST('# world map buildings' AS BLOB));
INSERT INTO data VALUES ('flag', CAST('# flags' AS BLOB));
INSERT INTO data VALUES ('build', CAST('# city buildings
== build_30_1 @Sprite
== build_10_1 @Sprite
== build_7_1 @Sprite' AS BLOB));
INSERT INTO data VALUES ('person', CAST('# guide portraits (NoviceGuideCtr)
== ren_1 @Sprite
== ren_3 @Sprite
== ren_5 @Sprite
== ren_7 @Sprite' AS BLOB));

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
GuideRoot/GuideCover/buildcover | | Button' AS BLOB));

-- Panels (PanelManager.PushPanel, CreatePanelObj, LoadObj) and UI effects (GetEffectObj).
INSERT INTO data VALUES ('panel_main', CAST('== panel_main
panel_main | | RectTransform' AS BLOB));
INSERT INTO data VALUES ('panel_bag', CAST('== panel_bag
panel_bag | | RectTransform' AS BLOB));
INSERT INTO data VALUES ('panel_mail', CAST('== panel_mail
panel_mail | | RectTransform' AS BLOB));
INSERT INTO data VALUES ('effect_ui', CAST('== effect_click
effect_click
== effect_levelup
effect_levelup' AS BLOB));

-- A panel whose widgets take their data by key (UIAttrBindParent), and its pictures.
INSERT INTO data VALUES ('bindpic', CAST('== pic_1 @Sprite
== default @Sprite' AS BLOB));
INSERT INTO data VALUES ('panel_bind', CAST('== panel_bind
panel_bind | UIAttrBindParent.HideGroups.0.group_flag=a UIAttrBindParent.HideGroups.0.group_obj=ga UIAttrBindParent.HideGroups.0.call_back=on_a UIAttrBindParent.HideGroups.0.panel= UIAttrBindParent.HideGroups.1.group_flag=b UIAttrBindParent.HideGroups.1.group_obj=gb UIAttrBindParent.HideGroups.1.call_back=on_b | RectTransform UIAttrBindParent
panel_bind/title | active=0 UIBindChild_Text.key=title | Text UIBindChild_Text
panel_bind/name | UIBindChild_Text.key=title | Text UIBindChild_Text
panel_bind/icon | UIBindChild_Image.key=icon UIBindChild_Image.subImages=sub | Image UIBindChild_Image
panel_bind/icon/sub | | Image
panel_bind/hero | UIBindChild_Image2.key=hero | Image UIBindChild_Image2
panel_bind/web3 | UIBindChild_Image3.key=web3 | Image UIBindChild_Image3
panel_bind/web4 | UIBindChild_Image4.key=web4 | Image UIBindChild_Image4
panel_bind/fill | UIBindChild_Image_fillamount.key=fill | Image UIBindChild_Image_fillamount
panel_bind/fx | UIBindUIEffectCtr.key=fx | UIBindUIEffectCtr
panel_bind/left | UIBindChild_TmText.key=left | Text UIBindChild_TmText
panel_bind/on | UIBindChild_Toggle.key=on | Toggle UIBindChild_Toggle
panel_bind/tip | active=0 UIBindChild_Show.key=tip | UIBindChild_Show
panel_bind/state | UIBindChild_StatusCtrl.key=state | UIBindChild_StatusCtrl
panel_bind/state/open
panel_bind/state/shut
panel_bind/bar | UIBindChild_ProgBar.key=bar | ProgBarCtrl UIBindChild_ProgBar
panel_bind/bar/fill | | Image
panel_bind/bar/time | | Text
panel_bind/bar/desc | | Text
panel_bind/bar/icon | | Image
panel_bind/bar/free
panel_bind/bar/free/Text | | Text
panel_bind/bar/help
panel_bind/bar/help/Text | | Text
panel_bind/bar/speedup
panel_bind/bar/speedup/Text | | Text
panel_bind/ga | active=0
panel_bind/gb
panel_bind/tab1 | UIAutoBind_Button.group_name=tabs UIAutoBind_Button.group_num=1 UIAutoBind_Button.call_back=on_tab UIAutoBind_Button.param1=1 UIAutoBind_Button.selected_image=sel | Image Button UIAutoBind_Button
panel_bind/tab1/sel | active=0 | Image
panel_bind/tab2 | UIAutoBind_Button.group_name=tabs UIAutoBind_Button.group_num=2 UIAutoBind_Button.call_back=on_tab UIAutoBind_Button.param1=2 UIAutoBind_Button.selected_image=sel | Image Button UIAutoBind_Button
panel_bind/tab2/sel | active=0 | Image
panel_bind/shop | UIAutoBind_Button.lock_name=shop UIAutoBind_Button.call_back=on_shop UIAutoBind_Button.lockfun=on_locked UIAutoBind_Button.strSoundKey=shop_sound UIAutoBind_Button.lock_show=lock UIAutoBind_Button.TargetImge=pic UIAutoBind_Button.LockPic=shop_lock UIAutoBind_Button.NormalPic=shop_open UIAutoBind_Button.vLockSize=10,10 | Image UINormalButton UIAutoBind_Button
panel_bind/shop/lock | active=0
panel_bind/shop/pic | | RectTransform Image
panel_bind/list | UIBindChild_List.key=list | UIBindChild_List
panel_bind/list/row
panel_bind/list/row/title | UIBindListChild_Text.key=title | Text UIBindListChild_Text
panel_bind/list/row/on | UIBindListChild_Toggle.key=on | Toggle UIBindListChild_Toggle
panel_bind/list/row/tip | UIBindListChild_Show.key=tip | UIBindListChild_Show
panel_bind/list/row/state | UIBindListChild_StatusCtrl.key=state | UIBindListChild_StatusCtrl
panel_bind/list/row/state/open
panel_bind/list/row/state/shut
panel_bind/list/row/left | UIBindListChild_TmText.key=left | Text UIBindListChild_TmText
panel_bind/list/row/bar | UIBindListChild_ProgBar.key=bar | ProgBarCtrl UIBindListChild_ProgBar
panel_bind/list/row/bar/fill | | Image
panel_bind/list/row/bar/time | | Text
panel_bind/list/row/bar/desc | | Text
panel_bind/list/row/bar/icon | | Image
panel_bind/list/row/bar/free
panel_bind/list/row/bar/free/Text | | Text
panel_bind/list/row/bar/help
panel_bind/list/row/bar/help/Text | | Text
panel_bind/list/row/bar/speedup
panel_bind/list/row/bar/speedup/Text | | Text
panel_bind/list/row/num | UIBindListChild_Slider.key=num | InputAndSliderGroup UIBindListChild_Slider
panel_bind/list/row/num/Slider | | Slider
panel_bind/list/row/num/InputField | | InputField
panel_bind/list/row/num/Add | | Button
panel_bind/list/row/num/Sub | | Button
panel_bind/list/row/cd | UIBindListChild_ImgTmProg.key=cd UIBindListChild_ImgTmProg.call_back=cd_done UIBindListChild_ImgTmProg.img=fill UIBindListChild_ImgTmProg.time=time | UIBindListChild_ImgTmProg
panel_bind/list/row/cd/fill | | Image
panel_bind/list/row/cd/time | | Text
panel_bind/list/row/act | UIBindListChild_Multiple_Button.key=act UIBindListChild_Multiple_Button.button_groups.0.group_flag=buy UIBindListChild_Multiple_Button.button_groups.0.btn1=buy UIBindListChild_Multiple_Button.button_groups.0.call_back=on_buy UIBindListChild_Multiple_Button.button_groups.0.panel=../../.. UIBindListChild_Multiple_Button.button_groups.0.group_obj=buy UIBindListChild_Multiple_Button.button_groups.0.UIText=buy/Text UIBindListChild_Multiple_Button.button_groups.1.group_flag=use UIBindListChild_Multiple_Button.button_groups.1.btn1=use UIBindListChild_Multiple_Button.button_groups.1.call_back=on_use UIBindListChild_Multiple_Button.button_groups.1.group_obj=use | UIBindListChild_Multiple_Button
panel_bind/list/row/act/buy | | UINormalButton
panel_bind/list/row/act/buy/Text | | Text
panel_bind/list/row/act/use | | UINormalButton' AS BLOB));

-- A panel of the common widgets: buttons, scroll lists, the chat list, depth and effects.
INSERT INTO data VALUES ('panel_widgets', CAST('== panel_widgets
panel_widgets | | RectTransform
panel_widgets/btn | | RectTransform Image UIButton
panel_widgets/btn2 | | RectTransform Image UIButton2
panel_widgets/normal | | RectTransform Image UINormalButton
panel_widgets/sel | | RectTransform Image UIButton SelServer
panel_widgets/list | size=400,300 UIScrollRect.content=Content | RectTransform UIScrollRect
panel_widgets/list/Content | size=400,1060 | RectTransform UIBindChild_List
panel_widgets/list/Content/row | | RectTransform
panel_widgets/list/Content/row/btn | | RectTransform Image UIButton1
panel_widgets/chat | size=400,300 UIScrollRect1.content=list | RectTransform UIScrollRect1
panel_widgets/chat/list | size=400,1000 | RectTransform UIChatList
panel_widgets/chat/list/1 | | RectTransform UiChatMember
panel_widgets/chat/list/1/Text | | Text
panel_widgets/chat/list/2 | | RectTransform
panel_widgets/move | | UIChildChangeCtr
panel_widgets/move/group | | UIChildChangeParent
panel_widgets/move/group/a | pos=10,20,0
panel_widgets/move/group/b | pos=30,40,0
panel_widgets/move/top | pos=100,0,0
panel_widgets/fx | UIdepth.order=5 | UIdepth
panel_widgets/mesh | meshdepth.order=3 | Renderer meshdepth
panel_widgets/mesh/child | | Renderer
panel_widgets/effect | Buildeffect.delay=100 | Buildeffect
panel_widgets/effect/e0
panel_widgets/effect/e1
panel_widgets/effect/e2
panel_widgets/effect/e3
panel_widgets/cover | GoverShow.delay=100 | GoverShow
panel_widgets/cover/CoverObj | active=0
panel_widgets/cover/CoverObj_1 | active=0' AS BLOB));
