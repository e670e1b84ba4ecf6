namespace RenreRia.DressOrganization
{
	/// <summary>
	/// A UI icon that shows one dress item (linked back from the item data).
	/// </summary>
	public interface ITallenorUIDressIconWidget
	{
		TallenorDressIconCategoryItemData ItemData { get; set; }

		bool Selected { get; set; }

		bool IsNew { get; set; }
	}

	/// <summary>
	/// A UI button of a dress category.
	/// </summary>
	public interface ITallenorUIDressCategoryWidget
	{
		bool Selected { get; set; }
	}
}
