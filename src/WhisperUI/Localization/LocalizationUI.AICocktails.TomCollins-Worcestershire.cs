/*
 * Keeps cocktail-guide strings as static properties, each building a Translatable that pairs a
 * dotted lookup key with its English display text. GetAllTranslatables finds them by reflection
 * over every public static ITranslatable property of LocalizationUI. Because partial declarations
 * form one type, that search covers all parts of the class, not only these properties. It calls
 * each getter once and keeps the results, sorted by key, in a shared array. The first caller
 * builds that array under a lock, and later callers get the same instance without locking. The
 * getters share no state, so reading one directly never touches the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using dalnefen.Toolkit14;
using static dalnefen.Toolkit14.SetttingsGroup;

namespace WhisperUI;

public static partial class LocalizationUI
{
    // Translation Begin
    private static readonly object _cacheLock = new();

    /// <summary>
    /// A drink's keys share the prefix "AICocktails_" plus its snake-case name, then a dot and a
    /// section: history, instructions, tasting_note, title or an ingredient number. The property
    /// name is the PascalCase form of the same parts, so TomCollins_History maps to
    /// "AICocktails_tom_collins.history". Keep both in step when adding entries, since
    /// GetAllTranslatables sorts by the key, not the property name.
    /// </summary>
    public static ITranslatable AICocktails_TomCollins_History
    {
        get
        {
            // Each read builds a fresh object, so two reads of one property give different
            // instances with equal content. Only the array from GetAllTranslatables holds one
            // fixed instance per property.
            return new Translatable()
            {
                Key = "AICocktails_tom_collins.history",
                DisplayName = "The Tom Collins is a drink that became very popular in late-19th century America, but it's actually based on an old English punch recipe. The history of the Tom Collins takes us back to some of the earliest gin punches, which featured on menus in some of Mayfair's legendary gentlemen's clubs, like Limmer's Hotel and the Garrick Club. Unlike a Gin Fizz, which shares the same ingredients, a Tom Collins is built straight into a glass and simply stirred before serving. It's served with plenty of cubed ice, whereas a proper Gin Fizz should be served straight up. The absence of ice in the Gin Fizz means there's nothing to get in the way of wolfing the whole thing back in one satisfying gulp. A Collins however demands you take a bit more time."
            };
        }
    }

    /// <summary>
    /// The steps are one string in mixing order, not separate entries, so reordering or adding a
    /// step means editing this text alone.
    /// </summary>
    public static ITranslatable AICocktails_TomCollins_Instructions
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_tom_collins.instructions",
                DisplayName = "Add the gin, lemon juice, and sugar syrup to a highball glass filled with plenty of cubed ice. Gently stir with a barspoon while slowly topping up with soda. Add more ice as required. Garnish with a slice of orange."
            };
        }
    }

    public static ITranslatable AICocktails_TomCollins_TastingNote
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_tom_collins.tasting_note",
                DisplayName = "A refreshing, effervescent cocktail with a perfect balance of citrus tartness, subtle sweetness, and botanical gin notes, finished with gentle carbonation."
            };
        }
    }

    /// <summary>
    /// Display text is returned exactly as written, so this title shows in capitals while the other
    /// titles here use mixed case.
    /// </summary>
    public static ITranslatable AICocktails_TomCollins_Title
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_tom_collins.title",
                DisplayName = "TOM COLLINS"
            };
        }
    }

    /// <summary>
    /// A single-ingredient entry has no dot section; its whole key is the snake-case ingredient
    /// name after the prefix. Such entries sort among the drink keys by full key text.
    /// </summary>
    public static ITranslatable AICocktails_TomatoJuice
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_tomato_juice",
                DisplayName = "Tomato Juice"
            };
        }
    }

    /// <summary>
    /// Numbered entries hold ingredient names for one drink. The numbers run 1 to 5 for Treacle, 1
    /// to 7 for Vieux Carré, 1 to 6 for Whisky Sour, 1 to 4 for White Lady and 1 to 3 for White
    /// Russian. Adding an ingredient means a new property with the next number.
    /// </summary>
    public static ITranslatable AICocktails_Treacle_1
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_treacle.1",
                DisplayName = "Aged Pot-Still Rum"
            };
        }
    }

    public static ITranslatable AICocktails_Treacle_2
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_treacle.2",
                DisplayName = "Apple Juice (from concentrate)"
            };
        }
    }

    public static ITranslatable AICocktails_Treacle_3
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_treacle.3",
                DisplayName = "Sugar Syrup"
            };
        }
    }

    /// <summary>
    /// The same display text appears under VieuxCarre_6. Equal text does not merge the entries,
    /// since each property has its own key, so each is translated and listed separately.
    /// </summary>
    public static ITranslatable AICocktails_Treacle_4
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_treacle.4",
                DisplayName = "Angostura Bitters"
            };
        }
    }

    public static ITranslatable AICocktails_Treacle_5
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_treacle.5",
                DisplayName = "Lemon Zest"
            };
        }
    }

    /// <summary>
    /// This is one long regular string literal. The apostrophes inside need no escaping; only a
    /// double quote or backslash would.
    /// </summary>
    public static ITranslatable AICocktails_Treacle_History
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_treacle.history",
                DisplayName = "The naming of food and drink is a culinary art form in its own right, and one that is best observed in bar culture. With food, a name is seldom more than descriptive, but in cocktails a name has the opportunity to be truly evocative. Take 'Treacle' for example: you might have never had one before, you can be fairly confident that it won't be a glass of actual treacle, yet the name paints a vivid picture of something that is sweet, viscous, and perhaps a little fruity. And that's exactly what a Treacle is. The drink was invented by late, great British bartending legend Dick Bradsell, who was almost single-handedly responsible for the revival of cocktail culture in London during the late 1980s. Like most of Dick's drinks, Treacle is unpretentious and easy to put together. It's based on an Old Fashioned (Bourbon, sugar, and bitters) but the whiskey is replaced with pot-still rum, and a splash of apple juice is added to pep the whole thing up."
            };
        }
    }

    public static ITranslatable AICocktails_Treacle_Instructions
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_treacle.instructions",
                DisplayName = "Add all the ingredients to a rocks glass with a large scoop of cubed ice. Stir for 1 minute, then garnish with a small twist of lemon zest."
            };
        }
    }

    public static ITranslatable AICocktails_Treacle_TastingNote
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_treacle.tasting_note",
                DisplayName = "Sweet, viscous, and perhaps a little fruity - the Treacle cocktail lives up to its evocative name with rich rum character complemented by apple juice and aromatic bitters."
            };
        }
    }

    public static ITranslatable AICocktails_Treacle_Title
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_treacle.title",
                DisplayName = "Treacle"
            };
        }
    }

    /// <summary>
    /// This text matches the standalone rye whiskey entry, and VieuxCarre_2 matches
    /// AICocktails_VsopCognac. They are separate keys, so editing one leaves the other unchanged.
    /// </summary>
    public static ITranslatable AICocktails_VieuxCarre_1
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_vieux_carre.1",
                DisplayName = "Wild Turkey Straight Rye Whiskey"
            };
        }
    }

    public static ITranslatable AICocktails_VieuxCarre_2
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_vieux_carre.2",
                DisplayName = "VSOP Cognac"
            };
        }
    }

    public static ITranslatable AICocktails_VieuxCarre_3
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_vieux_carre.3",
                DisplayName = "Cinzano Rosso Vermouth"
            };
        }
    }

    public static ITranslatable AICocktails_VieuxCarre_4
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_vieux_carre.4",
                DisplayName = "Benedictine D.O.M Liqueur"
            };
        }
    }

    public static ITranslatable AICocktails_VieuxCarre_5
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_vieux_carre.5",
                DisplayName = "Peychaud's Bitters"
            };
        }
    }

    public static ITranslatable AICocktails_VieuxCarre_6
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_vieux_carre.6",
                DisplayName = "Angostura Bitters"
            };
        }
    }

    public static ITranslatable AICocktails_VieuxCarre_7
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_vieux_carre.7",
                DisplayName = "Lemon Zest"
            };
        }
    }

    public static ITranslatable AICocktails_VieuxCarre_History
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_vieux_carre.history",
                DisplayName = "In the 1930s Walter Bergeron was the head bartender at the Carousel Bar in The Commercial, a fancy hotel in the French Quarter of New Orleans. His cocktail the Vieux Carré featured in the 1937 publication Famous New Orleans Drinks and How to Mix 'em. In structure, the drink sits somewhere between a Manhattan and a Sazerac. There are some provocative pairings of ingredients here though: rye does battle with cognac and two varieties of bitters have a face-off. In many ways it is both a Manhattan and a Sazerac in the same glass, where the absinthe has been replaced with Benedictine liqueur. That last part is a critical element to the success of the Vieux Carré, however, as it brings sweetness and harmonizes the floral, fruity cognac with the spice of the rye. I urge you to try it."
            };
        }
    }

    public static ITranslatable AICocktails_VieuxCarre_Instructions
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_vieux_carre.instructions",
                DisplayName = "Add all the ingredients to a mixing beaker and stir over cubed ice for 1 minute. Strain into a rocks glass filled with cubed ice. Garnish with a twist of lemon zest."
            };
        }
    }

    public static ITranslatable AICocktails_VieuxCarre_TastingNote
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_vieux_carre.tasting_note",
                DisplayName = "A harmonious blend of rye whiskey and cognac, balanced with sweet vermouth and Benedictine, accented by dual bitters. Complex, spirit-forward, with notes of spice, dried fruit, and herbal sweetness."
            };
        }
    }

    /// <summary>
    /// The key stays plain ASCII ("vieux_carre") while the display text carries the accented
    /// letter. Only the display side needs the source file to be read with the right encoding.
    /// </summary>
    public static ITranslatable AICocktails_VieuxCarre_Title
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_vieux_carre.title",
                DisplayName = "Vieux Carré"
            };
        }
    }

    /// <summary>
    /// This standalone ingredient key holds the same text as VieuxCarre_2 but sorts apart from it,
    /// under "AICocktails_vsop_cognac".
    /// </summary>
    public static ITranslatable AICocktails_VsopCognac
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_vsop_cognac",
                DisplayName = "VSOP Cognac"
            };
        }
    }

    public static ITranslatable AICocktails_Water
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_water",
                DisplayName = "Water"
            };
        }
    }

    public static ITranslatable AICocktails_WhiskySour_1
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_whisky_sour.1",
                DisplayName = "Scotch Whisky"
            };
        }
    }

    public static ITranslatable AICocktails_WhiskySour_2
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_whisky_sour.2",
                DisplayName = "Fresh Lemon Juice"
            };
        }
    }

    public static ITranslatable AICocktails_WhiskySour_3
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_whisky_sour.3",
                DisplayName = "Sugar Syrup"
            };
        }
    }

    /// <summary>
    /// "(Optional)" is just part of the display text. Only Key and DisplayName are set, so nothing
    /// else marks the ingredient as optional.
    /// </summary>
    public static ITranslatable AICocktails_WhiskySour_4
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_whisky_sour.4",
                DisplayName = "Egg White (Optional)"
            };
        }
    }

    public static ITranslatable AICocktails_WhiskySour_5
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_whisky_sour.5",
                DisplayName = "Maraschino Cocktail Cherry"
            };
        }
    }

    public static ITranslatable AICocktails_WhiskySour_6
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_whisky_sour.6",
                DisplayName = "Lemon Slice"
            };
        }
    }

    public static ITranslatable AICocktails_WhiskySour_History
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_whisky_sour.history",
                DisplayName = "Scotch and lemon juice have as strong an affinity as any two ingredients I can think of, and there's something curiously medicinal about the pairing. I also love the way the malt and peaty (if applicable) notes shine through, softened by sweet and sour balance, but still more than apparent. In fact, I've found that a whisky sour is an excellent tool for initiating non-scotch drinkers into the balmy folds of malt whisky appreciation."
            };
        }
    }

    public static ITranslatable AICocktails_WhiskySour_Instructions
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_whisky_sour.instructions",
                DisplayName = "Shake all the ingredients together in a cocktail shaker with cubed ice. Strain into a mixing beaker and blitz briefly with a stick blender or aerolatte. Pour into a rocks glass and garnish with a cocktail cherry and a slice of lemon."
            };
        }
    }

    public static ITranslatable AICocktails_WhiskySour_TastingNote
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_whisky_sour.tasting_note",
                DisplayName = "A balanced harmony of malt and peaty scotch notes softened by sweet and sour flavors, with a smooth, frothy texture from the egg white."
            };
        }
    }

    public static ITranslatable AICocktails_WhiskySour_Title
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_whisky_sour.title",
                DisplayName = "Whisky Sour"
            };
        }
    }

    public static ITranslatable AICocktails_WhiteLady_1
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_lady.1",
                DisplayName = "Gin"
            };
        }
    }

    public static ITranslatable AICocktails_WhiteLady_2
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_lady.2",
                DisplayName = "Cointreau"
            };
        }
    }

    public static ITranslatable AICocktails_WhiteLady_3
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_lady.3",
                DisplayName = "Fresh Lemon Juice"
            };
        }
    }

    public static ITranslatable AICocktails_WhiteLady_4
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_lady.4",
                DisplayName = "Egg White"
            };
        }
    }

    /// <summary>
    /// This literal holds non-ASCII characters such as an em dash and accented letters, so it
    /// relies on the source file being compiled as UTF-8.
    /// </summary>
    public static ITranslatable AICocktails_WhiteLady_History
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_lady.history",
                DisplayName = "The first documented recipe for the White Lady was published in Harry Craddock's The Savoy Cocktail Book (1930), and it's for that reason that the drink has an enduring association with the American Bar at the Savoy. But it was infact invented by one other famous Harry of the mixologists' stable—Harry MacElhone. The son of a jute-mill owner from Dundee, Scotland, MacElhone began bartending at the age of 21, in 1911, at No. 5 Rue Daunou in Paris. Twelve years later, having worked through bars in New York and London, he would buy that bar and rename it Harry's New York Bar, which is today better known as simply Harry's Bar. It was while working at Ciro's Club in London that Harry first created a drink called White Lady. Originally comprising two parts Cointreau to one part crème de menthe and one part lemon juice, the drink tasted like a bad throat lozenge. By the time he opened Harry's Bar in Paris, he had seen sense, removing the crème de menthe, knocking back the Cointreau and adding a healthy slug of gin. He also added egg white, which besides giving the drink a foamy head, also produced a befitting white opacity."
            };
        }
    }

    public static ITranslatable AICocktails_WhiteLady_Instructions
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_lady.instructions",
                DisplayName = "Shake all of the ingredients in a cocktail shaker with cubed ice and double-strain into a chilled coupe. No garnish necessary."
            };
        }
    }

    public static ITranslatable AICocktails_WhiteLady_TastingNote
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_lady.tasting_note",
                DisplayName = "A silky, citrus-forward cocktail with a smooth gin backbone, balanced sweetness from Cointreau, and a luxuriously frothy texture from the egg white."
            };
        }
    }

    public static ITranslatable AICocktails_WhiteLady_Title
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_lady.title",
                DisplayName = "White Lady"
            };
        }
    }

    public static ITranslatable AICocktails_WhiteRussian_1
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_russian.1",
                DisplayName = "Belvedere Vodka"
            };
        }
    }

    public static ITranslatable AICocktails_WhiteRussian_2
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_russian.2",
                DisplayName = "Coffee Liqueur (Try Conker)"
            };
        }
    }

    public static ITranslatable AICocktails_WhiteRussian_3
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_russian.3",
                DisplayName = "Double/Heavy Cream"
            };
        }
    }

    /// <summary>
    /// Like the other history entries, this is one paragraph with no line breaks. Any splitting
    /// into paragraphs would have to happen outside this property.
    /// </summary>
    public static ITranslatable AICocktails_WhiteRussian_History
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_russian.history",
                DisplayName = "The White Russian is not a cocktail for everyone. It's a drink that underwent periods of huge popularity in the 1970s and again in the late 90s, thanks largely to the The Dude in The Big Lebowski, who spends most of the movie mixing White Russians or drinking them. At the time of writing, however, the drink has once more fallen out of favor. Sickly coffee liqueur, anonymous vodka, and gloopy cream are not appealing ingredients to a generation of drinkers that question provenance, sustainability, and calorific content. Truth is, a White Russian is the drink uncool people order thinking that it makes them look cool. So like a shell suit or a lava lamp, perhaps it's time to unceremoniously load it into the back of a people carrier and send if off to the place where cocktails go to die. But before we condemn the White Russian, do you want to know something interesting I've come to realise about it? Well, here it is: it tastes great! Sweet coffee, unctuous cream, and a nice boozy kick. What's not to like?!"
            };
        }
    }

    public static ITranslatable AICocktails_WhiteRussian_Instructions
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_russian.instructions",
                DisplayName = "You can shake or stir this one, but I prefer to build it into the glass to avoid the foamy top. Add all of the ingredients to a rocks glass and stir for 1 minute with plenty of cubed ice."
            };
        }
    }

    public static ITranslatable AICocktails_WhiteRussian_TastingNote
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_russian.tasting_note",
                DisplayName = "Sweet coffee, unctuous cream, and a nice boozy kick."
            };
        }
    }

    public static ITranslatable AICocktails_WhiteRussian_Title
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_russian.title",
                DisplayName = "White Russian"
            };
        }
    }

    public static ITranslatable AICocktails_WhiteSugar
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_sugar",
                DisplayName = "White Sugar"
            };
        }
    }

    public static ITranslatable AICocktails_WhiteSugarCube
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_white_sugar_cube",
                DisplayName = "White Sugar Cube"
            };
        }
    }

    public static ITranslatable AICocktails_WildTurkeyStraightRyeWhiskey
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_wild_turkey_straight_rye_whiskey",
                DisplayName = "Wild Turkey Straight Rye Whiskey"
            };
        }
    }

    public static ITranslatable AICocktails_WoodfordReserveBourbonWhiskey
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_woodford_reserve_bourbon_whiskey",
                DisplayName = "Woodford Reserve Bourbon Whiskey"
            };
        }
    }

    /// <summary>
    /// Property order in the source has no effect on the result. GetAllTranslatables reorders
    /// everything by key, so this entry lands wherever its key sorts.
    /// </summary>
    public static ITranslatable AICocktails_WorcestershireSauce
    {
        get
        {
            return new Translatable()
            {
                Key = "AICocktails_worcestershire_sauce",
                DisplayName = "Worcestershire Sauce"
            };
        }
    }

    /// <summary>
    /// Returns concrete Translatable objects rather than ITranslatable. The array is shared by
    /// every caller, so writing into it changes what all later calls see.
    /// </summary>
    public static Translatable[] GetAllTranslatables()
    {
        // Fast path without locking: once the cache is set, each call returns that same array.
        if (_cachedTranslatables != null)
        {
            return _cachedTranslatables;
        }

        // Double-checked locking on _cacheLock. If two threads both see null, one builds the
        // array. The other re-checks inside the lock and returns that result instead of scanning
        // again.
        lock (_cacheLock)
        {
            if (_cachedTranslatables != null)
            {
                return _cachedTranslatables;
            }

            var translatables = new List<Translatable>();
            // Only public static properties are found; a private or instance property is never
            // picked up.
            var properties = typeof(LocalizationUI).GetProperties(BindingFlags.Public | BindingFlags.Static);

            foreach (var prop in properties)
            {
                // The declared type must be exactly ITranslatable. A property declared as
                // Translatable or as another interface is left out even if it returns a
                // Translatable.
                if (prop.PropertyType == typeof(ITranslatable))
                {
                    try
                    {
                        // GetValue(null) runs the static getter. The type pattern drops a null
                        // result and any ITranslatable that is not a Translatable.
                        if (prop.GetValue(null) is Translatable translatable)
                        {
                            translatables.Add(translatable);
                        }
                    }
                    catch
                    {
                        // Skip translatables that can't be invoked
                        continue;
                    }
                }
            }

            // Sorted with the default string comparer, so "AICocktails_treacle.1" comes before
            // "AICocktails_treacle.history" and every Treacle key comes before
            // "AICocktails_vieux_carre.1". Properties with the same key are both kept.
            _cachedTranslatables = [.. translatables.OrderBy(t => t.Key)];
            // The array is stored before the lock is released, so any later fast-path check sees
            // the finished array.
            return _cachedTranslatables;
        }
    }
    // Translation End
}
