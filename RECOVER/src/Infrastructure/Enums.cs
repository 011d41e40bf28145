namespace RECOVER.Infrastructure
{
    /// <summary> Functions a configuration button can have </summary>
    public enum AvailableCommands
    {
        Empty,
        DayRoutine,
        DaliCommand,
        ExaminationLight,
        EvvarixHcl
    }

    /// <summary> The twelve command buttons of the device </summary>
    public enum AvailableButtons
    {
        Button1,
        Button2,
        Button3,
        Button4,
        Button5,
        Button6,
        Button7,
        Button8,
        Button9,
        Button10,
        Button11,
        Button12
    }

    /// <summary> Kinds of day routine: static brightness or dynamic curves </summary>
    public enum DayRoutineOptions
    {
        StaticBasicDoffEoff,
        DynamicBasicDonEoff
    }

    /// <summary> Kinds of file the program keeps </summary>
    public enum TypeOfFile
    {
        Configuration,
        Profile
    }

    /// <summary> Direction of a device transfer </summary>
    public enum UsbInstanceRecoverMaster
    {
        Read,
        Write
    }

    /// <summary> What a report sent to or read from the device carries </summary>
    public enum DataTags
    {
        DeviceInfo,
        Name,
        TimeAndDate,
        DaylightSaving,
        Configuration,
        Firmware,
        Command
    }
}
