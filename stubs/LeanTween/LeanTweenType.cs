// Stand-in for LeanTween's LeanTweenType: the easings the game names. notUsed (the default of an
// unset field) runs as linear.
public enum LeanTweenType
{
	notUsed,
	linear,
	easeInOutSine
}
