namespace RenviRel.Shop
{
    /// <summary>
    /// The game's two currencies; VC is the SDK's coin store (diamonds).
    /// </summary>
    public enum CurrencyType
    {
        Dollars = 0,
        VC = 1
    }
}
