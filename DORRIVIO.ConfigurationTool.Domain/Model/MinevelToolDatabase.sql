-- Tables of the MinevelToolDatabaseEntities model (SQL Server). Deleting a board configuration
-- deletes its controllers, and deleting a controller deletes its terminals.
CREATE TABLE [dbo].[BoardConfigurations] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [Name] nvarchar(max) NOT NULL
);

CREATE TABLE [dbo].[Controllers] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [BoardConfigurationId] uniqueidentifier NOT NULL,
    [ControllerId] int NOT NULL,
    [Type] nvarchar(max) NOT NULL,
    [Port] nvarchar(max) NOT NULL,
    [Baud] int NOT NULL,
    [Parity] nvarchar(max) NOT NULL,
    [DataBits] int NOT NULL,
    [StopBits] nvarchar(max) NOT NULL,
    CONSTRAINT [FK_BoardConfigurations_Controllers] FOREIGN KEY ([BoardConfigurationId])
        REFERENCES [dbo].[BoardConfigurations] ([Id]) ON DELETE CASCADE
);

CREATE TABLE [dbo].[Terminals] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [ControllerGuid] uniqueidentifier NOT NULL,
    [WiredId] int NOT NULL,
    [TerminalId] int NOT NULL,
    [Keyboard] nvarchar(max) NOT NULL,
    [IsAlphaKey] int NOT NULL,
    CONSTRAINT [FK_Controllers_Terminals] FOREIGN KEY ([ControllerGuid])
        REFERENCES [dbo].[Controllers] ([Id]) ON DELETE CASCADE
);

CREATE TABLE [dbo].[Configurations] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [SerialPort] nvarchar(max) NULL
);
