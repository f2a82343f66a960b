/*
 * Builds a placeholder home screen from skeleton-mode controls sized by platform, then starts an
 * animation once the control has loaded. The constructor fills three panels declared in the XAML:
 * spotlights, genres and home. The platform-based count set early on sizes both the spotlight row
 * and each list added to home. On Android, home gets only the banner.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
namespace WhisperUI;
public sealed partial class SkeletonHomeControl : UserControl
{
    public SkeletonHomeControl()
    {
        InitializeComponent();
        double width = XamarinExtension.GetWindowWidth() / 60;
        if (width == 0)
        {
            width = 30;
        }
        // The platform picks the placeholder count: 6 on Android, 12 on iPad and 6 elsewhere.
        if (XamarinExtension.IsDROID)
        {
            width = 6;
        }
        else if (XamarinExtension.IsiPad)
        {
            width = 12;
        }
        else
        {
            width = 6;
        }
        for (int i = 0; i < width; i++)
        {
            spotlights.Children.Add(new SpotlightControl() { IsSkeletonMode = true });
        }
        List<string> list = new()
        {
            "Comedy",
            "Crime",
            "Animation",
            "Adventure",
            "Action",
            "Drama",
            "Family",
            "Fantasy",
            "Horror",
            "Music",
            "Sci-Fi",
            "Thriller",
            "War",
            "Romance"
        };
        for (int k = 0; k < list.Count; k++)
        {
            // Genre names serve only as ids for the skeleton tiles.
            GenreControl genreControl = new() { IsSkeletonMode = true, Spotlight = new IdValue() { Id = list[k] } };
            // Only the first tile is flagged as the explore entry.
            if (k == 0)
            {
                genreControl.IsExplore = true;
            }
            genres.Children.Add(genreControl);
        }
        // The banner is 230 tall on iPad or iPhone X and 180 elsewhere.
        double height = 230;
        if (!XamarinExtension.IsiPad && !XamarinExtension.IsiPhoneX)
        {
            height = 180;
        }
        home.Children.Add(new FlipPictureControl()
        {
            IsSkeletonMode = true,
            Height = height,
            Margin = new Thickness(3, 6, 3, 6)
        });
        for (int num = 0; num < 3; num++)
        {
            if (!XamarinExtension.IsDROID)
            {
                HeaderdHListControl headerdHListControl = new() { IsSkeletonMode = true };
                // Each list gets three times the count in empty items: 36 on iPad and 18 on other
                // non-Android devices.
                for (int num2 = 0; num2 < width * 3; num2++)
                {
                    headerdHListControl.Items.Add(new MoviesFinder.IMDbItem());
                }
                home.Children.Add(headerdHListControl);
            }
        }
        Loaded += SkeletonHomeControl_Loaded;
    }
    void SkeletonHomeControl_Loaded(object sender, RoutedEventArgs e)
    {
        // Waiting for Loaded means the animation begins once the control is in the visual tree.
        myStoryboard.Begin();
    }
}
