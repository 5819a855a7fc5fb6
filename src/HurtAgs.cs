/// <summary>
/// Plain holder of four boolean flags, with no behavior.
/// </summary>
public class HurtAgs
{
	public bool bCrit;
	public bool bMiss;
	public bool bMiaoSha;
	public bool bWudi;
}
