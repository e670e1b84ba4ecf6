/// <summary>
/// What a shower tool touched: the pony's body, a stuck leaf (comb), a loose hair (brush).
/// None once the leaf or hair is removed.
/// </summary>
public enum ShowerColliderType
{
	None = 0,
	Body,
	LeafType,
	Hair,
}
