/*
 * Two-member enum naming how a pool inflates: by an increment or by doubling.
 */
namespace SG
{
	public enum PoolInflationType
	{
		INCREMENT,
		DOUBLE
	}
}
