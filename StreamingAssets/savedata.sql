-- A new player's save (GameManager.LoadSaveData). Make savedata.db: sqlite3 savedata.db < savedata.sql
-- RoleSave, HeroSave and Rank get their other rows from data.db at the first start.
CREATE TABLE RoleSave(ID INTEGER PRIMARY KEY, Lv INTEGER);
CREATE TABLE HeroSave(ID INTEGER PRIMARY KEY, Lv INTEGER, Unlock INTEGER);
CREATE TABLE EquipSave(ID INTEGER, Lv INTEGER);
CREATE TABLE Account(NickName TEXT, Coin INTEGER, Diamond INTEGER, TowerNum INTEGER, TotalDay INTEGER, LoginDate TEXT,
  TodayCoin INTEGER, Guide INTEGER, KillMonster INTEGER, TopRank INTEGER, TreeCount INTEGER, LastAIRefresh INTEGER, UID TEXT);
CREATE TABLE Rank(ID INTEGER PRIMARY KEY, Num INTEGER, Name TEXT);
CREATE TABLE PayStrList(OrderIDStr TEXT, PropID TEXT, Count INTEGER);
-- NickName "0": not named yet; no LoginDate: the first start counts a new day.
INSERT INTO Account VALUES ('0',0,20,0,0,NULL,0,0,0,0,0,0,NULL);
-- The first soldier, at level 1.
INSERT INTO RoleSave VALUES (1,1);
