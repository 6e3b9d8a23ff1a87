/*
 * Builds the visual parts of one environment (user account) entry. EnvironmentFrameTemplate builds
 * a rounded card around the grid from EnvironmentGridTemplate, with colors chosen from the dark,
 * current and expired flags. The card goes into the FrameTemplate property, not into this Border's
 * own Content. EnvironmentFrameTemplateContainer is a gesture-aware stack layout that carries its
 * UserModel. EnvironmentDeletableLayout puts such a container in a two-column grid and adds a red
 * delete glyph only while editing is enabled.
 */
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui.Graphics;

namespace QuataTix.Assets.UIHelpers
{
    internal class EnvironmentDeletableLayout
    {
        public StackLayout DeletableLayout { get; set; }
        public string Email { get; set; }
        public MR.Gestures.Label DeleteIcon { get; set; }

        /// <summary>
        /// With editEnabled, the container takes the stretching first column and the glyph the
        /// 35-wide second column. Without it, the container spans both columns and the glyph is
        /// never added to the grid.
        /// </summary>
        public EnvironmentDeletableLayout(EnvironmentFrameTemplateContainer frameContainer, string email, bool editEnabled)
        {
            DeletableLayout = new StackLayout();
            Email = email;
            var deletableLayoutGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(),
                    new ColumnDefinition { Width = 35 },
                }
            };
            // Glyph from the FontAwesomeBold font family. Its IsVisible mirrors editEnabled, and
            // it is still exposed through DeleteIcon when it is not placed.
            var deleteButton = new MR.Gestures.Label
            {
                Text = "\uF00D",
                FontFamily = "FontAwesomeBold",
                TextColor = Colors.Red,
                FontSize = 30,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = editEnabled,
                Padding = new Thickness(10, 0, 0, 0)
            };
            DeleteIcon = deleteButton;
            if (editEnabled)
            {
                deletableLayoutGrid.SetColumn(frameContainer, 0);
                deletableLayoutGrid.Children.Add(frameContainer);
                deletableLayoutGrid.SetColumn(DeleteIcon, 1);
                deletableLayoutGrid.Children.Add(DeleteIcon);
            }
            else
            {
                deletableLayoutGrid.SetColumnSpan(frameContainer, 2);
                deletableLayoutGrid.Children.Add(frameContainer);
            }
            DeletableLayout.Children.Add(deletableLayoutGrid);
        }
    }

    public class EnvironmentFrameTemplate : Microsoft.Maui.Controls.Border
    {
        public Border FrameTemplate { get; set; }
        public EnvironmentFrameTemplate(Models.UserModel user, bool isCurrent, bool isExpired, bool useDarkColors)
        {
            // Defaults come from the "loginBgColor" application resource with white text, so that
            // key must exist or the lookup throws.
            Color borderColor = (Color)Application.Current.Resources["loginBgColor"];
            Color labelColor = Colors.White;

            // Later checks override earlier ones, so for labelColor expired beats current and
            // current beats dark. For example, a current, expired dark entry gets red, while the
            // dark background stays.
            if (useDarkColors)
            {
                borderColor = ((Color)Application.Current.Resources["loginBoxColor1"]);
                labelColor = Color.FromArgb("#4C4C4C");
            }
            //currently selected environment
            if (isCurrent)
            {
                labelColor = ((Color)Application.Current.Resources["obrolorSecondaryColor"]);
            }

            if (isExpired)
            {
                labelColor = Color.FromArgb("#F10000");
            }

            // The outer gesture-aware border and the inner border both use corner radius 10.
            // labelColor is used only as the inner stroke, so the state shows as the outline
            // color.
            var borderItemFrame = new MR.Gestures.Border
            {
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    CornerRadius = 10
                },
                Content = new Microsoft.Maui.Controls.Border
                {
                    Padding = 10,
                    BackgroundColor = borderColor,
                    Stroke = labelColor,
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                    {
                        CornerRadius = 10
                    },
                    Content = new EnvironmentGridTemplate(user, useDarkColors).GridTemplate
                }
            };
            FrameTemplate = borderItemFrame;
        }
    }

    public class EnvironmentFrameTemplateContainer : MR.Gestures.StackLayout
    {
        public Models.UserModel User { get; set; }
        public EnvironmentFrameTemplateContainer(Models.UserModel user)
        {
            User = user;
        }
    }
}
