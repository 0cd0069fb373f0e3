/// <summary>
/// SNS連携用（GameManagerが持つだけで、まだ何もしない）
/// </summary>
public class Social
{
}
