/*
 * Lists other apps. On each activation it checks whether each app, named by its Tag string, is
 * installed, and stores the result in the Tag's integer. Installed apps get a white icon and
 * "+5%"; the others are greyed, show "install", and open their store page when tapped.
 */
using SSToolsNative;
using UnityEngine;

public class BonusSheet : MenuSheet
{
    public WidgetHelper[] Games;

    public override void ActivateSheet()
    {
        base.ActivateSheet();

        foreach (WidgetHelper game in Games)
        {
            Tag t = game.GetComponent<Tag>();

            t.IntValue = StaticInterop.AppsInstalled(new string[] { t.StringValue });

            if (t.IntValue > 0)
            {
                (game.Widgets[1] as UILabel).text = "+5%";
                (game.Widgets[0] as UISprite).color = Color.white;
            }
            else
            {
                (game.Widgets[0] as UISprite).color = Color.grey;
                (game.Widgets[1] as UILabel).text = "install";
            }
        }
    }

    public void OnGameSelected()
    {
        Tag t = UIButton.current.GetComponent<Tag>();

        if (t.IntValue == 1)
        {
            return;
        }

        StaticInterop.ShowAppStorePage(t.StringValue, true);
    }
}
