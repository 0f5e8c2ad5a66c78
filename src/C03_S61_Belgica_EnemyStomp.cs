public partial class RMScript : RandomMap
{
    public enum timeOfDay
    {
        eTimeOfDayMorning = 0,
        eTimeOfDayNoon = 1,
        eTimeOfDayAfternoon = 2,
        eTimeOfDayEvening = 3,
        eTimeOfDayRandom = 4,
        eNumTimesOfDay = 5
    }
}
