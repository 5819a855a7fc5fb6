// Stand-in for Easy Touch's ETCAxis: one axis of a joystick, with its current value (-1..1).
public class ETCAxis
{
    public float axisValue;
}
