namespace ObteVan.Extensions
{
    public enum BitmapAlignment
    {
        Start = 0,
        Center = 1,
        End = 2,
    }

    public enum BitmapStretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill,
        /// <summary>
        /// Aliases share values, so AspectFit equals Uniform and AspectFill equals UniformToFill.
        /// </summary>
        AspectFit = Uniform,
        AspectFill = UniformToFill
    }
}
