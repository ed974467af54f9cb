// Stand-in for FingerGestures' TapGesture: the tap passed with the OnTap message (its members are not used).
public class TapGesture
{
}
