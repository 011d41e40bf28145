namespace RECOVER.Infrastructure
{
    /// <summary> A page of the configuration window </summary>
    public interface IPageViewModel
    {
    }

    /// <summary> A page of the configuration window (second page area) </summary>
    public interface IPageViewModel2
    {
    }

    /// <summary> A page of the configuration window (third page area) </summary>
    public interface IPageViewModel3
    {
    }

    /// <summary> A page of the day-routine editor </summary>
    public interface IPageDayRoutineViewModel
    {
    }
}
