/*
 * Builds a grid that shows an icon beside the user's environment host name and email address, with
 * colors for a light or dark background. The constructor fills a separate Grid stored in
 * GridTemplate, not the instance itself, so callers must place GridTemplate in their layout.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using QuataTix.Models;

namespace QuataTix.Assets.UIHelpers;

public class EnvironmentGridTemplate : Grid
{
    public Grid GridTemplate { get; set; }

    public EnvironmentGridTemplate(UserModel user, bool useDarkColors)
    {
        Grid grid = new ();

        // Row 0 is fixed at 23 units for the host name, and row 1 takes the remaining height for
        // the email.
        grid.RowDefinitions.Add(new RowDefinition { Height = 23 });
        grid.RowDefinitions.Add(new RowDefinition());
        // The 30-unit icon column leaves all remaining width to the text column, where tail
        // truncation shortens long values.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

        GridTemplate = grid;

        Label iconLabel = new ()
        {
            Text = "\uF1AD",
            VerticalOptions = LayoutOptions.Center,
            FontFamily = "FontAwesomeBold",
            FontSize = 30,
            TextColor = useDarkColors ? Colors.Black : Colors.White
        };

        // The icon spans both rows so it sits beside both text lines.
        GridTemplate.SetRowSpan(iconLabel, 2);
        GridTemplate.SetColumn(iconLabel, 0);
        GridTemplate.Children.Add(iconLabel);

        Label envLabel = new ()
        {
            Text = $"{user.Environment}.tenant-portal.example",
            FontSize = 18,
            TextColor = Colors.White,
            FontAttributes = FontAttributes.Bold,
            LineBreakMode = LineBreakMode.TailTruncation
        };

        GridTemplate.SetRow(envLabel, 0);
        GridTemplate.SetColumn(envLabel, 1);
        GridTemplate.Children.Add(envLabel);

        Label emailLabel = new ()
        {
            Text = user.Email,
            FontSize = 14,
            TextColor = Color.FromArgb("#D1D1D1"),
            LineBreakMode = LineBreakMode.TailTruncation,
        };

        GridTemplate.SetRow(emailLabel, 1);
        GridTemplate.SetColumn(emailLabel, 1);
        GridTemplate.Children.Add(emailLabel);

        // Overrides the colors set above, so with dark colors all three labels share one gray.
        if (useDarkColors)
        {
            iconLabel.TextColor = Color.FromArgb("#4C4C4C");
            envLabel.TextColor = Color.FromArgb("#4C4C4C");
            emailLabel.TextColor = Color.FromArgb("#4C4C4C");
        }
    }
}
