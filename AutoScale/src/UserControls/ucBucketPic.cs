namespace AutoScale.UserControls
{
    /// <summary>
    /// The bucket picture cell of the manual automatic scale: the same cell as Cell_Pic1 (Img, bindData()).
    /// </summary>
    public class ucBucketPic : Cell_Pic1
    {
    }
}
