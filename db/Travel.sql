-- The Travel database: one table a kind of thing that the guide holds. The columns stand in the
-- order that the positional INSERTs and the Excel imports of the data access layer rely on.
CREATE TABLE Categories (
    CategoryId int IDENTITY(1,1) PRIMARY KEY,
    CategoryName nvarchar(100)
);
CREATE TABLE Languages (
    LanguageId int IDENTITY(1,1) PRIMARY KEY,
    LanguageName nvarchar(100),
    Flag nvarchar(400)
);
CREATE TABLE Conversations (
    Id int IDENTITY(1,1) PRIMARY KEY,
    LanguageId int,
    CategoryId int,
    Content nvarchar(4000),
    BatchId int
);
CREATE TABLE Countries (
    CountryId int IDENTITY(1,1) PRIMARY KEY,
    CountryName nvarchar(100),
    Flag nvarchar(400),
    Description nvarchar(4000)
);
CREATE TABLE Provinces (
    ProvinceId int IDENTITY(1,1) PRIMARY KEY,
    ProvinceName nvarchar(100),
    CountryId int,
    Description nvarchar(4000)
);
CREATE TABLE Hospitals (
    Id int IDENTITY(1,1) PRIMARY KEY,
    Address nvarchar(400),
    Name nvarchar(200),
    Rank int,
    Description nvarchar(4000),
    PhoneNumber nvarchar(50),
    Fax nvarchar(50),
    X float,
    Y float,
    ProvinceId int,
    Image1 nvarchar(400),
    Image2 nvarchar(400),
    Image3 nvarchar(400),
    Image4 nvarchar(400),
    [View] int
);
CREATE TABLE Restaurants (
    Id int IDENTITY(1,1) PRIMARY KEY,
    Address nvarchar(400),
    Name nvarchar(200),
    Rank int,
    Description nvarchar(4000),
    PhoneNumber nvarchar(50),
    Fax nvarchar(50),
    X float,
    Y float,
    ProvinceId int,
    Image1 nvarchar(400),
    Image2 nvarchar(400),
    Image3 nvarchar(400),
    Image4 nvarchar(400),
    [View] int
);
CREATE TABLE Hotels (
    Id int IDENTITY(1,1) PRIMARY KEY,
    Address nvarchar(400),
    Name nvarchar(200),
    Rank int,
    Description nvarchar(4000),
    PhoneNumber nvarchar(50),
    Fax nvarchar(50),
    X float,
    Y float,
    ProvinceId int,
    Image1 nvarchar(400),
    Image2 nvarchar(400),
    Image3 nvarchar(400),
    Image4 nvarchar(400),
    [View] int
);
CREATE TABLE Landscapes (
    Id int IDENTITY(1,1) PRIMARY KEY,
    Address nvarchar(400),
    Name nvarchar(200),
    Rank int,
    Description nvarchar(4000),
    PhoneNumber nvarchar(50),
    Fax nvarchar(50),
    X float,
    Y float,
    ProvinceId int,
    Image1 nvarchar(400),
    Image2 nvarchar(400),
    Image3 nvarchar(400),
    Image4 nvarchar(400),
    [View] int
);
CREATE TABLE Transportations (
    Id int IDENTITY(1,1) PRIMARY KEY,
    Address nvarchar(400),
    Name nvarchar(200),
    Rank int,
    Description nvarchar(4000),
    PhoneNumber nvarchar(50),
    Fax nvarchar(50),
    X float,
    Y float,
    ProvinceId int,
    Image1 nvarchar(400),
    Image2 nvarchar(400),
    Image3 nvarchar(400),
    Image4 nvarchar(400),
    [View] int
);
