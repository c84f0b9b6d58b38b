-- The game's tables (GameManager.LoadDBInfo). Make data.db: sqlite3 data.db < data.sql
-- Skill numbers: see src/Enums.cs. CostType: 0 coins, 1 diamonds.
CREATE TABLE Role(ID INTEGER PRIMARY KEY, GameID INTEGER, Name TEXT, Des TEXT, Star INTEGER, BaseHp INTEGER, BaseAtt INTEGER,
  BaseSpeed REAL, BaseDuration REAL, BuyCost INTEGER, LvUpValue REAL);
INSERT INTO Role VALUES
(1,1,'新兵','刚入伍的新兵，勇气可嘉',1,100,15,1.5,3,30,1.0),
(2,2,'长枪兵','手持长枪，攻守兼备',2,150,25,1.5,4,80,1.2),
(3,3,'斧头兵','挥舞巨斧，力大无穷',2,220,40,1.6,5,200,1.5),
(4,4,'骑士','身披重甲的骑士',3,300,60,1.8,6,500,2.0),
(5,5,'武僧','拳脚功夫了得的武僧',4,400,90,1.8,7,1000,2.5),
(6,6,'将军','久经沙场的将军',5,500,120,2.0,8,2000,3.0);

CREATE TABLE Hero(ID INTEGER PRIMARY KEY, Name TEXT, Des TEXT, SkillDes TEXT, Star INTEGER, BaseHp INTEGER, BaseAtt INTEGER,
  BaseSpeed REAL, BaseDuration REAL, BuyCost INTEGER, LvUpValue REAL, UnlockTower INTEGER, SkillID INTEGER, Skillvalue REAL);
INSERT INTO Hero VALUES
(1,'剑圣','剑术无双的剑圣','士兵攻击+10%',3,3000,400,1.5,20,20,1.0,50,1,10),
(2,'女武神','守护战场的女武神','士兵有20%几率复活',3,4000,600,1.5,20,30,1.0,60,10,20),
(3,'雷神','掌控雷电的神明','士兵受到的伤害-20%',4,5000,900,1.6,22,40,1.0,80,11,20),
(4,'狂战士','越战越勇的狂战士','攻击时20%几率造成双倍伤害',4,6000,1300,1.6,22,50,1.0,100,0,0),
(5,'圣骑士','圣光庇护的骑士','受到攻击时20%几率伤害减半',4,9000,1500,1.6,24,60,1.0,120,0,0),
(6,'火法师','操控烈焰的法师','士兵攻击和生命+15%',5,12000,2500,1.8,25,70,1.0,150,12,15),
(7,'冰霜女王','冰雪之国的女王','全体生命+10%',5,16000,3500,1.8,25,80,1.0,200,6,10),
(8,'龙骑士','驾驭巨龙的骑士','全体攻击+10%',5,22000,5000,2.0,28,90,1.0,250,3,10),
(9,'巨人王','巨人族的王者','出场时50%几率巨大化，属性翻倍',5,30000,7000,2.0,30,100,1.0,300,0,0);

-- IDs divisible by 5 are bosses.
CREATE TABLE Monster(ID INTEGER PRIMARY KEY, LvUpValue REAL);
INSERT INTO Monster VALUES (1,1.0),(2,1.1),(3,1.2),(4,1.3),(5,1.0),(6,1.4),(7,1.5),(8,1.6),(9,1.7),(10,1.2),
(11,1.8),(12,1.9),(13,2.0),(14,2.1),(15,1.5),(16,2.2),(17,2.3),(18,2.4),(19,2.5),(20,2.0);

-- One row per block of ten floors (cycling every 100): monsters of floors 1-9, of the tenth, its boss.
CREATE TABLE Tower(ID INTEGER PRIMARY KEY, "1-8Monster" TEXT, "10Monster" TEXT, "10Boss" TEXT);
INSERT INTO Tower VALUES (1,'1,2','2,3','5'),(2,'2,3','3,4','5'),(3,'3,4','4,6','10'),(4,'4,6','6,7','10'),(5,'6,7','7,8','10'),
(6,'7,8','8,9','15'),(7,'8,9','9,11','15'),(8,'11,12','12,13','15'),(9,'13,14','14,16','20'),(10,'16,17','18,19','20');

-- TargetHero 0: for all; else exclusive to that hero. Value: percent (speed: flat), Value2: flat bonus.
CREATE TABLE Equip(ID INTEGER PRIMARY KEY, Name TEXT, Icon INTEGER, CostType INTEGER, Cost INTEGER, TargetHero INTEGER,
  Skill INTEGER, Des TEXT, Value REAL, Value2 INTEGER, Star INTEGER);
INSERT INTO Equip VALUES
(1,'铁剑',1,0,100,0,1,'士兵攻击+5%\n固定攻击+5',5,5,1),
(2,'皮甲',2,0,100,0,4,'士兵生命+5%\n固定生命+20',5,20,1),
(3,'草鞋',3,0,150,0,7,'士兵移动速度+0.2',0.2,0,1),
(4,'战斧',4,0,300,0,2,'英雄攻击+5%\n固定攻击+50',5,50,2),
(5,'锁子甲',5,0,300,0,5,'英雄生命+5%\n固定生命+200',5,200,2),
(6,'疾风靴',6,0,400,0,8,'英雄移动速度+0.2',0.2,0,2),
(7,'王者之剑',7,1,30,0,3,'全体攻击+10%\n固定攻击+20',10,20,3),
(8,'龙鳞甲',8,1,30,0,6,'全体生命+10%\n固定生命+100',10,100,3),
(9,'风神之翼',9,1,40,0,9,'全体移动速度+0.3',0.3,0,3),
(10,'剑圣之刃',10,1,50,1,16,'剑圣攻击+50%',50,0,4),
(11,'女武神之盾',11,1,50,2,17,'女武神生命+50%',50,0,4),
(12,'雷神之锤',12,1,60,3,19,'雷神出现时间-30%',30,0,4),
(13,'狂战之魂',13,1,60,4,18,'狂战士阵亡后复活一次',0,0,4),
(14,'圣光铠甲',14,1,70,5,15,'圣骑士攻击和生命+30%',30,0,4),
(15,'巨人药水',15,1,70,6,13,'火法师巨大化，属性翻倍',2,0,4),
(16,'冰霜王冠',16,1,80,7,2,'拥有冰霜女王时\n英雄攻击+10%',10,0,4),
(17,'龙之心',17,1,90,8,5,'拥有龙骑士时\n英雄生命+10%',10,0,4),
(18,'巨人王冠',18,1,100,9,14,'拥有巨人王时\n全体攻击和生命+10%',10,0,4);

-- Monster counts "min,max" per floor for towers up to TargetNum: Floor1-3 on odd towers, 4-6 on even ones.
CREATE TABLE TowerRule(TargetNum INTEGER, Floor1Num TEXT, Floor2Num TEXT, Fllor3Num TEXT, Fllor4Num TEXT, Fllor5Num TEXT,
  Fllor6Num TEXT, RefreshTime REAL);
INSERT INTO TowerRule VALUES (10,'1,2','1,2','2,3','2,3','2,3','2,3',10),(50,'2,3','2,3','3,4','3,4','3,4','3,4',10),
(100,'3,4','3,4','3,5','3,5','4,5','4,5',10),(1000,'3,5','4,5','4,6','4,6','4,6','5,6',10);

CREATE TABLE NickName(ID INTEGER PRIMARY KEY, Name01 TEXT, Name02 TEXT);
INSERT INTO NickName VALUES (1,'勇敢的','骑士'),(2,'快乐的','勇者'),(3,'神秘的','法师'),(4,'无敌的','猎人'),(5,'机智的','小兵'),
(6,'沉默的','剑客'),(7,'飞翔的','游侠'),(8,'暴躁的','战士'),(9,'可爱的','刺客'),(10,'传说的','国王');

-- AI leaderboard, best first.
CREATE TABLE Rank(ID INTEGER PRIMARY KEY, towernum INTEGER);
INSERT INTO Rank VALUES (1,900),(2,872),(3,844),(4,817),(5,791),(6,765),(7,739),(8,714),(9,689),(10,665),(11,641),(12,618),(13,595),
(14,573),(15,551),(16,529),(17,509),(18,488),(19,468),(20,448),(21,429),(22,411),(23,392),(24,375),(25,357),(26,340),(27,324),(28,308),
(29,293),(30,277),(31,263),(32,249),(33,235),(34,221),(35,208),(36,196),(37,184),(38,172),(39,161),(40,150),(41,140),(42,130),(43,120),
(44,111),(45,102),(46,93),(47,85),(48,78),(49,71),(50,64),(51,57),(52,51),(53,45),(54,40),(55,35),(56,30),(57,26),(58,22),(59,19),
(60,15),(61,12),(62,10),(63,8),(64,7),(65,6),(66,5),(67,4),(68,3),(69,2),(70,1);

-- Names refused by the naming panel ("0" is the save's mark of an unnamed player).
CREATE TABLE WrongName(Name TEXT);
INSERT INTO WrongName VALUES ('0'),('管理员'),('客服'),('系统'),('GM'),('admin');
