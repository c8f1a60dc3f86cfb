/// <summary>
/// The colour of a card's guide Quad.
/// </summary>
public enum PictureColor {
	Blue,
	Pink,
	NoColor
}
