/// <summary>
/// The treadmill's skeleton, with its run animations from slow to fast and its idles.
/// </summary>
public class AnimationListTreadmill : BaseAnimationList
{
    public AnimList runs = new AnimList();
    public AnimList idles = new AnimList();
}
