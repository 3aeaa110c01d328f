CREATE TABLE "User" (userid nvarchar PRIMARY KEY NOT NULL, password nvarchar, fullname nvarchar, usertype nvarchar, email nvarchar, gender nvarchar, approval bit);
CREATE TABLE Quiz (quizid INTEGER PRIMARY KEY AUTOINCREMENT, singlemark int, totalmarks int, totalquestion int, passingpercent int, instructor nvarchar, uploadby nvarchar, expirydate datetime, uploaddate datetime, tittle nvarchar);
CREATE TABLE Question (questionid INTEGER PRIMARY KEY AUTOINCREMENT, question1 nvarchar, opt1 nvarchar, opt2 nvarchar, opt3 nvarchar, opt4 nvarchar, ans nvarchar, quizid int);
CREATE TABLE Result (resultid INTEGER PRIMARY KEY AUTOINCREMENT, std_userid nvarchar, obtained_marks int, percentage int, result1 nvarchar, quizid int, totalMarks int);
-- the admin's password, admin123, is stored as a System.Web.Helpers.Crypto hash
INSERT INTO "User" (userid, password, fullname, usertype, approval) VALUES ('admin', 'APwNlt8h+Zgp0R/KXFLYhI1SECSi7QAxdA+wpBm3csK7UR718gj+01LLA1w8lJOyoQ==', 'Administrator', 'admin', 1);
