/*
 * Supplies English display text for UI strings as static read-only properties of the partial
 * LocalizationUI class. The entries cover labels, tooltips and hints for a media command generator
 * and a PowerShell command generator, then cocktail ingredients and per-drink recipe texts. Every
 * property is expression-bodied, so each read builds a fresh Translatable, pairing a Key with
 * English text in DisplayName and returning it as ITranslatable. Nothing is cached and no state is
 * shared between reads. Callers reach an entry by property name, while the Key string is the
 * identifier carried with the text, so renaming a property leaves the key untouched and editing a
 * key leaves the property name untouched. The cocktail keys are listed in alphabetical order by
 * key, and the file's entries run from the aged rums through the Bronx slots.
 */
using dalnefen.Toolkit14;

namespace WhisperUI;

/// <summary>
/// Localization strings for AI Media Toolkit and AI PowerShell Toolkit
/// </summary>
public static partial class LocalizationUI
{
    // ========== AI Media Toolkit Localization ==========
    /// <summary>
    /// Generating command status message
    /// </summary>
    public static ITranslatable AIMediaToolkit_GeneratingCommand => new SetttingsGroup.Translatable { Key = "AIMediaToolkit_GeneratingCommand", DisplayName = "Generating command..." };

    /// <summary>
    /// Convert video to MP4 button label
    /// </summary>
    public static ITranslatable AIMediaToolkit_ConvertToMP4 => new SetttingsGroup.Translatable { Key = "AIMediaToolkit_ConvertToMP4", DisplayName = "Convert to MP4" };

    /// <summary>
    /// Trim video button label
    /// </summary>
    public static ITranslatable AIMediaToolkit_Trim => new SetttingsGroup.Translatable { Key = "AIMediaToolkit_Trim", DisplayName = "Trim" };

    /// <summary>
    /// Input placeholder for AI Media Toolkit
    /// </summary>
    public static ITranslatable AIMediaToolkit_InputPlaceholder => new SetttingsGroup.Translatable { Key = "AIMediaToolkit_InputPlaceholder", DisplayName = "Describe what you want to do with this media..." };

    /// <summary>
    /// Generate button tooltip for AI Media Toolkit
    /// </summary>
    public static ITranslatable AIMediaToolkit_GenerateTooltip => new SetttingsGroup.Translatable { Key = "AIMediaToolkit_GenerateTooltip", DisplayName = "Generate Command (Enter)" };

    /// <summary>
    /// Input hint text for AI Media Toolkit
    /// </summary>
    public static ITranslatable AIMediaToolkit_InputHint => new SetttingsGroup.Translatable { Key = "AIMediaToolkit_InputHint", DisplayName = "Press Enter to send • Tip: Be specific about output format and quality" };

    /// <summary>
    /// Completion message for AI Media Toolkit
    /// </summary>
    public static ITranslatable AIMediaToolkit_Complete => new SetttingsGroup.Translatable { Key = "AIMediaToolkit_Complete", DisplayName = "complete" };

    // ========== AI PowerShell Toolkit Localization ==========
    /// <summary>
    /// Execution mode label for AI PowerShell Toolkit
    /// </summary>
    public static ITranslatable AIPowerShell_ExecutionMode => new SetttingsGroup.Translatable { Key = "AIPowerShell_ExecutionMode", DisplayName = "Execution Mode" };

    /// <summary>
    /// Run as User button label
    /// </summary>
    public static ITranslatable AIPowerShell_RunAsUser => new SetttingsGroup.Translatable { Key = "AIPowerShell_RunAsUser", DisplayName = "Run as User" };

    /// <summary>
    /// Run as Administrator button label
    /// </summary>
    public static ITranslatable AIPowerShell_RunAsAdmin => new SetttingsGroup.Translatable { Key = "AIPowerShell_RunAsAdmin", DisplayName = "Run as Administrator" };

    /// <summary>
    /// Clear History button label
    /// </summary>
    public static ITranslatable AIPowerShell_ClearHistory => new SetttingsGroup.Translatable { Key = "AIPowerShell_ClearHistory", DisplayName = "Clear History" };

    /// <summary>
    /// Copy button tooltip for AI PowerShell Toolkit
    /// </summary>
    public static ITranslatable AIPowerShell_CopyTooltip => new SetttingsGroup.Translatable { Key = "AIPowerShell_CopyTooltip", DisplayName = "Copy message content" };

    /// <summary>
    /// Generated Command label for AI PowerShell Toolkit
    /// </summary>
    public static ITranslatable AIPowerShell_GeneratedCommand => new SetttingsGroup.Translatable { Key = "AIPowerShell_GeneratedCommand", DisplayName = "Generated Command:" };

    /// <summary>
    /// Execute button for AI PowerShell Toolkit
    /// </summary>
    public static ITranslatable AIPowerShell_Execute => new SetttingsGroup.Translatable { Key = "AIPowerShell_Execute", DisplayName = "Execute" };

    /// <summary>
    /// Copy button for AI PowerShell Toolkit
    /// </summary>
    public static ITranslatable AIPowerShell_Copy => new SetttingsGroup.Translatable { Key = "AIPowerShell_Copy", DisplayName = "Copy" };

    /// <summary>
    /// Cancel button for AI PowerShell Toolkit
    /// </summary>
    public static ITranslatable AIPowerShell_Cancel => new SetttingsGroup.Translatable { Key = "AIPowerShell_Cancel", DisplayName = "Cancel" };

    /// <summary>
    /// Input placeholder for AI PowerShell Toolkit
    /// </summary>
    public static ITranslatable AIPowerShell_InputPlaceholder => new SetttingsGroup.Translatable { Key = "AIPowerShell_InputPlaceholder", DisplayName = "Describe what you want to do (e.g., 'List all running services', 'Get disk space', 'Find large files')" };

    /// <summary>
    /// Generate button label for AI PowerShell Toolkit
    /// </summary>
    public static ITranslatable AIPowerShell_Generate => new SetttingsGroup.Translatable { Key = "AIPowerShell_Generate", DisplayName = "Generate" };

    // ========== AI Cocktails Localization ==========

    // Cocktail Names/Ingredients
    public static ITranslatable AICocktails_AgedBlendedRum => new SetttingsGroup.Translatable { Key = "AICocktails_aged_blended_rum", DisplayName = "Aged Blended Rum" };
    /// <summary>
    /// Standalone ingredient keys use the AICocktails_ prefix plus a lowercase snake_case id with
    /// no dot suffix. The property name is the same words in PascalCase, so "aged_pot_still_rum"
    /// becomes AgedPotStillRum.
    /// </summary>
    public static ITranslatable AICocktails_AgedPotStillRum => new SetttingsGroup.Translatable { Key = "AICocktails_aged_pot_still_rum", DisplayName = "Aged Pot-Still Rum" };
    /// <summary>
    /// Standalone ingredient entries are not linked to any drink's numbered slots. A recipe using
    /// the same spirit declares its own slot key with its own text.
    /// </summary>
    public static ITranslatable AICocktails_AgedWhiteRum => new SetttingsGroup.Translatable { Key = "AICocktails_aged_white_rum", DisplayName = "aged white rum" };
    /// <summary>
    /// Per-drink keys append a dot and a slot to the drink id, and the property swaps the dot for
    /// an underscore because C# identifiers cannot contain dots. For example,
    /// "AICocktails_americano.1" becomes Americano_1, and slots 1 to 4 list the ingredients in
    /// recipe order.
    /// </summary>
    public static ITranslatable AICocktails_Americano_1 => new SetttingsGroup.Translatable { Key = "AICocktails_americano.1", DisplayName = "Campari" };
    /// <summary>
    /// Slot numbers are positional. Inserting an ingredient in the middle means renumbering every
    /// later key and property of this drink.
    /// </summary>
    public static ITranslatable AICocktails_Americano_2 => new SetttingsGroup.Translatable { Key = "AICocktails_americano.2", DisplayName = "Cocchi Vermouth di Torino" };
    /// <summary>
    /// The "Chilled" qualifier is part of the ingredient text itself, not a separate note key like
    /// the .N.note entries further down.
    /// </summary>
    public static ITranslatable AICocktails_Americano_3 => new SetttingsGroup.Translatable { Key = "AICocktails_americano.3", DisplayName = "Chilled Club Soda" };
    /// <summary>
    /// Last ingredient slot for this drink is the garnish. The instructions text names it again in
    /// prose, so a change here does not carry into that sentence.
    /// </summary>
    public static ITranslatable AICocktails_Americano_4 => new SetttingsGroup.Translatable { Key = "AICocktails_americano.4", DisplayName = "Orange Wedge" };

    /// <summary>
    /// The history entry is one long regular string literal. The em dash and apostrophes need no
    /// escaping, but a double quote added to the text would.
    /// </summary>
    public static ITranslatable AICocktails_Americano_History => new SetttingsGroup.Translatable { Key = "AICocktails_americano.history", DisplayName = "The earliest examples of this mixed drink came in bottles, manufactured in Italy by industrious vermouth and amaro (Italian for bitters) producers. Later in the early 20th century, customization of the basic formula ensued as folk became particular about which vermouth or amaro filled their glass, and whether ice or soda was added to the mixture. It's better therefore to view the Americano as a concept rather than a rigid formula. Contemporary recipes see equal parts Italian vermouth and amaro served long, with ice and club soda. And when you look at the primary function of today's Americano—an aperitif—this makes perfect sense. Vermouth and amaro are too sweet for pre-dinner drinking, but chilling, diluting and carbonating them tackles this problem head on. And what you're left with is something well... perfect." };
    /// <summary>
    /// Instructions name ingredients by word rather than by slot, and quote a one-minute stir.
    /// Editing slot texts or timings elsewhere does not update this string.
    /// </summary>
    public static ITranslatable AICocktails_Americano_Instructions => new SetttingsGroup.Translatable { Key = "AICocktails_americano.instructions", DisplayName = "Add the Campari and vermouth to a chilled highball filled with cubed ice. Stir well for 1 minute then top up with the chilled soda as desired and stir again briefly. Garnish with a wedge of orange." };
    /// <summary>
    /// Tasting notes share the ".tasting_note" suffix across drinks, so any code building keys from
    /// a drink id expects exactly this spelling.
    /// </summary>
    public static ITranslatable AICocktails_Americano_TastingNote => new SetttingsGroup.Translatable { Key = "AICocktails_americano.tasting_note", DisplayName = "A refreshing, bittersweet aperitif with herbal and citrus notes, balanced by effervescence from the club soda." };
    /// <summary>
    /// The title uses the same "americano" id segment as the slots and text entries. Changing the
    /// id in one key but not the others would separate the title from its recipe.
    /// </summary>
    public static ITranslatable AICocktails_Americano_Title => new SetttingsGroup.Translatable { Key = "AICocktails_americano.title", DisplayName = "Americano" };

    /// <summary>
    /// Sorted position follows the key string: "angostura" sorts after "americano.title", so new
    /// standalone entries go where their key falls alphabetically.
    /// </summary>
    public static ITranslatable AICocktails_AngosturaBitters => new SetttingsGroup.Translatable { Key = "AICocktails_angostura_bitters", DisplayName = "Angostura Bitters" };
    /// <summary>
    /// The parenthetical is part of the display text, not a separate note key, so translators see
    /// it as one string.
    /// </summary>
    public static ITranslatable AICocktails_AppleJuice => new SetttingsGroup.Translatable { Key = "AICocktails_apple_juice", DisplayName = "Apple Juice (from concentrate)" };

    /// <summary>
    /// Aviation uses four ingredient slots. Its lemon juice text repeats in other drinks under
    /// separate keys, so each can be translated or edited independently.
    /// </summary>
    public static ITranslatable AICocktails_Aviation_1 => new SetttingsGroup.Translatable { Key = "AICocktails_aviation.1", DisplayName = "Tanqueray Gin" };
    /// <summary>
    /// Same text appears as bloody_mary.3 and bramble.2, yet each is its own key with its own
    /// property.
    /// </summary>
    public static ITranslatable AICocktails_Aviation_2 => new SetttingsGroup.Translatable { Key = "AICocktails_aviation.2", DisplayName = "Fresh Lemon Juice" };
    /// <summary>
    /// Slot 3 of four; the instructions shake all slots together, so order here matters only for
    /// display.
    /// </summary>
    public static ITranslatable AICocktails_Aviation_3 => new SetttingsGroup.Translatable { Key = "AICocktails_aviation.3", DisplayName = "Maraschino Liqueur" };
    /// <summary>
    /// Final Aviation slot; there is no garnish slot, matching the instructions text that states no
    /// garnish is used.
    /// </summary>
    public static ITranslatable AICocktails_Aviation_4 => new SetttingsGroup.Translatable { Key = "AICocktails_aviation.4", DisplayName = "Creme de Violette" };

    /// <summary>
    /// The history text contains a publication year and a quoted book title as plain characters.
    /// Nothing in the string is formatted or substituted at build time.
    /// </summary>
    public static ITranslatable AICocktails_Aviation_History => new SetttingsGroup.Translatable { Key = "AICocktails_aviation.history", DisplayName = "The first reference I can find for the Aviation cocktail is in the 1916 book Recipes for Mixed Drinks by Hugo R. Ensslin. This places the likely creation date of the drink slap-bang in the middle of the golden era of aviation. It's easy to forget, given the mundane commercialization of air travel today, that once upon a time aviators were the rock stars of the world. It contains gin, traditionally the preferred tipple of flying men and women, and is even the color of a morning blue sky." };
    /// <summary>
    /// Instructions reference "all the ingredients" rather than listing them, so adding a slot
    /// needs no change here.
    /// </summary>
    public static ITranslatable AICocktails_Aviation_Instructions => new SetttingsGroup.Translatable { Key = "AICocktails_aviation.instructions", DisplayName = "Shake all the ingredients in a cocktail shaker with cubed ice and fine-strain into a chilled coupe glass. There's no garnish, but you may choose to perform a salute to your relevant country of origin." };
    /// <summary>
    /// The tasting note repeats the "morning blue sky" image from the history entry. The two are
    /// separate keys, so editing one leaves the other as is.
    /// </summary>
    public static ITranslatable AICocktails_Aviation_TastingNote => new SetttingsGroup.Translatable { Key = "AICocktails_aviation.tasting_note", DisplayName = "A delicate pale lavender cocktail with floral violet notes, balanced citrus from fresh lemon, and the subtle sweetness of maraschino. The gin provides a crisp juniper backbone, creating an elegant, aromatic drink reminiscent of a morning blue sky." };
    /// <summary>
    /// Display title for the Aviation id; the key's suffix ".title" is shared with every other
    /// drink's title entry.
    /// </summary>
    public static ITranslatable AICocktails_Aviation_Title => new SetttingsGroup.Translatable { Key = "AICocktails_aviation.title", DisplayName = "Aviation" };

    /// <summary>
    /// The key keeps the digit as its own underscore-separated segment ("8_year_old"), while the
    /// property name joins it directly ("8YearOld"). A number may sit mid-identifier in C# but
    /// never start one.
    /// </summary>
    public static ITranslatable AICocktails_Bacardi8YearOldRum => new SetttingsGroup.Translatable { Key = "AICocktails_bacardi_8_year_old_rum", DisplayName = "Bacardi 8-Year-Old Rum" };
    /// <summary>
    /// Another standalone brand-level ingredient, independent of any drink slot.
    /// </summary>
    public static ITranslatable AICocktails_BacardiCartaBlancaRum => new SetttingsGroup.Translatable { Key = "AICocktails_bacardi_carta_blanca_rum", DisplayName = "Bacardi Carta Blanca Rum" };
    /// <summary>
    /// The citrus variant and the plain vodka entry below are distinct keys even though their texts
    /// share a prefix.
    /// </summary>
    public static ITranslatable AICocktails_BelvedereCitrusVodka => new SetttingsGroup.Translatable { Key = "AICocktails_belvedere_citrus_vodka", DisplayName = "Belvedere Citrus Vodka" };
    /// <summary>
    /// Its text matches bloody_mary.1, but the two are separate keys, so a translation supplied for
    /// one does not fill the other.
    /// </summary>
    public static ITranslatable AICocktails_BelvedereVodka => new SetttingsGroup.Translatable { Key = "AICocktails_belvedere_vodka", DisplayName = "Belvedere Vodka" };
    /// <summary>
    /// Dots inside DisplayName, as in "D.O.M.", have no effect on the key, which uses underscores
    /// only.
    /// </summary>
    public static ITranslatable AICocktails_BenedictineDomLiqueur => new SetttingsGroup.Translatable { Key = "AICocktails_benedictine_dom_liqueur", DisplayName = "Benedictine D.O.M. Liqueur" };
    /// <summary>
    /// Same text as bramble.5; the standalone key and the slot key are independent, so changing
    /// either wording leaves the other unchanged.
    /// </summary>
    public static ITranslatable AICocktails_BlackberriesLemonGarnish => new SetttingsGroup.Translatable { Key = "AICocktails_blackberries_lemon_garnish", DisplayName = "Blackberries and a lemon slice, to garnish" };

    /// <summary>
    /// Blood &amp; Sand has four slots, and its instructions shake all of them together with no
    /// garnish slot.
    /// </summary>
    public static ITranslatable AICocktails_BloodAndSand_1 => new SetttingsGroup.Translatable { Key = "AICocktails_blood_and_sand.1", DisplayName = "Dewar's White Label Whisky" };
    /// <summary>
    /// Second slot of four; the history text below explains the pairing, but slot order here simply
    /// follows recipe order.
    /// </summary>
    public static ITranslatable AICocktails_BloodAndSand_2 => new SetttingsGroup.Translatable { Key = "AICocktails_blood_and_sand.2", DisplayName = "Cherry Heering Liqueur" };
    /// <summary>
    /// The same vermouth text is reused as boulevardier.3 under its own key.
    /// </summary>
    public static ITranslatable AICocktails_BloodAndSand_3 => new SetttingsGroup.Translatable { Key = "AICocktails_blood_and_sand.3", DisplayName = "Martini Rosso Vermouth" };
    /// <summary>
    /// Last slot; the drink has no garnish entry, matching the strain-only instructions.
    /// </summary>
    public static ITranslatable AICocktails_BloodAndSand_4 => new SetttingsGroup.Translatable { Key = "AICocktails_blood_and_sand.4", DisplayName = "Fresh Orange Juice" };

    /// <summary>
    /// Long history paragraph held as one literal. It includes a year and a book title as plain
    /// text, and parentheses around "blood" and "sand" are ordinary characters.
    /// </summary>
    public static ITranslatable AICocktails_BloodAndSand_History => new SetttingsGroup.Translatable { Key = "AICocktails_blood_and_sand.history", DisplayName = "This drink was named after the 1922 Rudolf Valentino film of the same name. It's a silent movie about a bullfighter, which explains the blood and sand connection. Exactly who invented the drink is not known, but the first time the recipe was printed, like so many other drinks, was in the 1930 The Savoy Cocktail Book. The drink calls for equal parts scotch, cherry brandy, sweet vermouth, and orange juice, which are not ingredients that one would imagine to pair nicely. Indeed, it would seem that the bartender responsible committed the cardinal sin of combining liquids by color, rather than flavor, since the vermouth and cherry brandy are both red (blood) and the scotch and orange juice are both orange (sand). Luckily it worked." };
    /// <summary>
    /// Instructions text for this id, under the same ".instructions" suffix used by every drink in
    /// the file.
    /// </summary>
    public static ITranslatable AICocktails_BloodAndSand_Instructions => new SetttingsGroup.Translatable { Key = "AICocktails_blood_and_sand.instructions", DisplayName = "Shake all the ingredients in a cocktail shaker with cubed ice and strain into a chilled martini glass." };
    /// <summary>
    /// Tasting note for the blood_and_sand id; its text is independent of the slot texts above.
    /// </summary>
    public static ITranslatable AICocktails_BloodAndSand_TastingNote => new SetttingsGroup.Translatable { Key = "AICocktails_blood_and_sand.tasting_note", DisplayName = "A harmonious blend of smoky scotch, fruity cherry liqueur, herbal vermouth, and citrus orange juice with a beautiful amber-red color." };
    /// <summary>
    /// The title text uses an ampersand, while the key id spells it as "and"; lookups go by key, so
    /// the visible title can differ from the id.
    /// </summary>
    public static ITranslatable AICocktails_BloodAndSand_Title => new SetttingsGroup.Translatable { Key = "AICocktails_blood_and_sand.title", DisplayName = "Blood & Sand" };

    /// <summary>
    /// Bloody Mary uses the most slots in this file, nine, and its first slot repeats a standalone
    /// vodka entry's text under its own key.
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_1 => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.1", DisplayName = "Belvedere Vodka" };
    /// <summary>
    /// Slot 2 carries an extra entry on the next line whose key extends this one with ".note".
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_2 => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.2", DisplayName = "Tomato Juice" };
    /// <summary>
    /// A note key appends ".note" to an ingredient slot key, so "bloody_mary.2.note" maps to
    /// BloodyMary_2_Note. Its text starts lowercase and is a trailing phrase, not a full sentence.
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_2_Note => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.2.note", DisplayName = "of the best quality you can lay your hands on" };
    /// <summary>
    /// Slots 3 to 7 are seasonings, all shaken together per the instructions text.
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_3 => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.3", DisplayName = "Fresh Lemon Juice" };
    /// <summary>
    /// Slot 4 of nine; the apostrophe-free spelling needs no escaping in the literal.
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_4 => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.4", DisplayName = "Worcestershire Sauce" };
    /// <summary>
    /// Slot 5 of nine, a single-word ingredient text.
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_5 => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.5", DisplayName = "Tabasco" };
    /// <summary>
    /// Slots 6 and 7 carry no amounts; the text entries hold names only.
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_6 => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.6", DisplayName = "Salt" };
    /// <summary>
    /// Slot 7, the last seasoning before the two garnish slots.
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_7 => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.7", DisplayName = "Ground Black Pepper" };
    /// <summary>
    /// Slots 8 and 9 are the garnishes that the instructions text names again in prose.
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_8 => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.8", DisplayName = "Celery Stick" };
    /// <summary>
    /// Final Bloody Mary slot. Adding a tenth ingredient would need a new "bloody_mary.10" key and
    /// BloodyMary_10 property.
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_9 => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.9", DisplayName = "Lemon Slice" };

    /// <summary>
    /// History text opens in first person; the string is used as is, with no placeholders to fill.
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_History => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.history", DisplayName = "Here is my preferred recipe for the ultimate morning-after pick-me-up drink. The exact origins of the Bloody Mary are cause for much dispute. It's generally accepted that Fernand Petiot created the drink back in the 1920s whilst working at the legendary Harry's Bar in Paris. But it seems highly unlikely that the drink would have contained vodka, and probably would have been made with gin instead, since it would have been slim pickings on the vodka front in 1920s Paris." };
    /// <summary>
    /// The parenthetical aside is part of the instruction string and stays inside the single
    /// translatable entry.
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_Instructions => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.instructions", DisplayName = "Shake (I like it that way) all the ingredients together in a cocktail shaker with cubed ice, then strain into a chilled highball glass. Garnish with a stick of celery and a slice of lemon." };
    /// <summary>
    /// Tasting note under the shared ".tasting_note" suffix for this id.
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_TastingNote => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.tasting_note", DisplayName = "A savory, spicy, and refreshing morning cocktail with rich tomato flavor balanced by vodka, citrus, and a kick of hot sauce." };
    /// <summary>
    /// Title for the bloody_mary id; the key's underscore becomes a space in the display text.
    /// </summary>
    public static ITranslatable AICocktails_BloodyMary_Title => new SetttingsGroup.Translatable { Key = "AICocktails_bloody_mary.title", DisplayName = "Bloody Mary" };

    /// <summary>
    /// Apostrophes in possessive names are dropped from the key ("bobs_abbotts") but kept in
    /// DisplayName.
    /// </summary>
    public static ITranslatable AICocktails_BobsAbbottsBitters => new SetttingsGroup.Translatable { Key = "AICocktails_bobs_abbotts_bitters", DisplayName = "Bob's Abbotts Bitters" };
    /// <summary>
    /// The key shortens the text to "bokers_bitters", so a key need not spell out its full display
    /// text.
    /// </summary>
    public static ITranslatable AICocktails_BokersBitters => new SetttingsGroup.Translatable { Key = "AICocktails_bokers_bitters", DisplayName = "Dr. Adam Elmegirab's Boker's Bitters" };
    /// <summary>
    /// Last standalone entry before the boulevardier block, in alphabetical order of key.
    /// </summary>
    public static ITranslatable AICocktails_BolsGenever => new SetttingsGroup.Translatable { Key = "AICocktails_bols_genever", DisplayName = "Bols Genever" };

    /// <summary>
    /// Boulevardier uses four slots, with a note attached to slot 4 below.
    /// </summary>
    public static ITranslatable AICocktails_Boulevardier_1 => new SetttingsGroup.Translatable { Key = "AICocktails_boulevardier.1", DisplayName = "Maker's Mark Bourbon Whiskey" };
    /// <summary>
    /// The same bitter-liqueur text appears as americano.1 under a separate key.
    /// </summary>
    public static ITranslatable AICocktails_Boulevardier_2 => new SetttingsGroup.Translatable { Key = "AICocktails_boulevardier.2", DisplayName = "Campari" };
    /// <summary>
    /// Matches blood_and_sand.3 in text but not in key.
    /// </summary>
    public static ITranslatable AICocktails_Boulevardier_3 => new SetttingsGroup.Translatable { Key = "AICocktails_boulevardier.3", DisplayName = "Martini Rosso Vermouth" };
    /// <summary>
    /// Slot 4 doubles as garnish; the next entry qualifies it through a ".note" key.
    /// </summary>
    public static ITranslatable AICocktails_Boulevardier_4 => new SetttingsGroup.Translatable { Key = "AICocktails_boulevardier.4", DisplayName = "Orange Zest" };
    /// <summary>
    /// Note for slot 4 ("boulevardier.4.note"), a lowercase phrase that reads after the zest
    /// ingredient rather than on its own.
    /// </summary>
    public static ITranslatable AICocktails_Boulevardier_4_Note => new SetttingsGroup.Translatable { Key = "AICocktails_boulevardier.4.note", DisplayName = "to finish and garnish" };

    /// <summary>
    /// Single quotes inside this double-quoted literal need no escaping. The three "1/3" parts in
    /// the quoted recipe add up to one whole, that is, equal measures of three spirits.
    /// </summary>
    public static ITranslatable AICocktails_Boulevardier_History => new SetttingsGroup.Translatable { Key = "AICocktails_boulevardier.history", DisplayName = "If the recipe for this drink seems familiar, that's because it is. The Boulevardier is the American cousin of the Negroni, made from a base of American whiskey and named for an American... in France. This drink, like many others, was created by Harry MacElhone of Harry's New York Bar in Paris, better known today as Harry's Bar. It is mentioned only briefly in his book Barflies and Cocktails (1927), not among the cocktail recipes, but rather in the epilogue that follows, which recounts the antics of his regular patrons: 'Now is the time for all good barflies to come to the aid of the party, since Erskine Gwynne crashed in with his Boulevardier Cocktail: 1/3 Campari, 1/3 Italian vermouth, 1/3 bourbon whisky.' Erskine Gwynne was a wealthy young journalist who came to Paris from New York, and in 1927 launched a literary magazine for posh men about town called—you guessed it—The Boulevardier..." };
    /// <summary>
    /// The stir time of "at least 90 seconds" is text only; no code reads a number from it.
    /// </summary>
    public static ITranslatable AICocktails_Boulevardier_Instructions => new SetttingsGroup.Translatable { Key = "AICocktails_boulevardier.instructions", DisplayName = "Add all of the ingredients to a mixing beaker and stir over cubed ice for at least 90 seconds. Strain into a chilled coupe, spritz the oils from a small piece of orange zest over the top and use it as a garnish." };
    /// <summary>
    /// Tasting note for the boulevardier id, independent of the slot texts it describes.
    /// </summary>
    public static ITranslatable AICocktails_Boulevardier_TastingNote => new SetttingsGroup.Translatable { Key = "AICocktails_boulevardier.tasting_note", DisplayName = "A rich, bittersweet cocktail with bold bourbon notes complemented by the bitter orange of Campari and sweet vermouth, finished with bright citrus oils from the orange zest garnish." };
    /// <summary>
    /// Title text for the boulevardier id, under the shared ".title" suffix.
    /// </summary>
    public static ITranslatable AICocktails_Boulevardier_Title => new SetttingsGroup.Translatable { Key = "AICocktails_boulevardier.title", DisplayName = "Boulevardier" };

    /// <summary>
    /// Bramble has five slots, and slot 5 is a combined garnish line rather than two entries.
    /// </summary>
    public static ITranslatable AICocktails_Bramble_1 => new SetttingsGroup.Translatable { Key = "AICocktails_bramble.1", DisplayName = "Tanqueray Gin" };
    /// <summary>
    /// Lemon juice text shared with other drinks, held under this drink's own key.
    /// </summary>
    public static ITranslatable AICocktails_Bramble_2 => new SetttingsGroup.Translatable { Key = "AICocktails_bramble.2", DisplayName = "Fresh Lemon Juice" };
    /// <summary>
    /// Slot 3; the tasting note's drier variant adjusts this ingredient in prose only.
    /// </summary>
    public static ITranslatable AICocktails_Bramble_3 => new SetttingsGroup.Translatable { Key = "AICocktails_bramble.3", DisplayName = "Sugar Syrup" };
    /// <summary>
    /// The accented "è" is stored directly in the literal. The instructions text below spells it
    /// lowercase with the same accent.
    /// </summary>
    public static ITranslatable AICocktails_Bramble_4 => new SetttingsGroup.Translatable { Key = "AICocktails_bramble.4", DisplayName = "Crème de Mure" };
    /// <summary>
    /// Text matches the standalone blackberries_lemon_garnish entry, but edits to either key leave
    /// the other as is.
    /// </summary>
    public static ITranslatable AICocktails_Bramble_5 => new SetttingsGroup.Translatable { Key = "AICocktails_bramble.5", DisplayName = "Blackberries and a lemon slice, to garnish" };

    /// <summary>
    /// History text; the accented letters in it are ordinary characters in the literal.
    /// </summary>
    public static ITranslatable AICocktails_Bramble_History => new SetttingsGroup.Translatable { Key = "AICocktails_bramble.history", DisplayName = "When it comes to new cocktails, I personally think that creating something special is down to a clever combination of ingredients and a name that ingeniously describes the drink. One of the best to emerge from the 1980s is the Bramble. The drink was invented by legendary London-based liquid guru, Dick Bradsell. At the time, Dick was working in Fred's Club in Soho, a venue that schooled many of the future stars of the London bar scene. Dick based the drink on a Singapore Sling recipe, replacing the Bénédictine and cherry brandy with crème de mure." };
    /// <summary>
    /// Instructions build slots 1 to 3 first and pour slot 4 last. The order is stated in prose,
    /// not enforced by slot numbers.
    /// </summary>
    public static ITranslatable AICocktails_Bramble_Instructions => new SetttingsGroup.Translatable { Key = "AICocktails_bramble.instructions", DisplayName = "Build the first three ingredients over crushed ice into a chilled rocks glass, then pour the crème de mure over the top so that it 'bleeds' down through the crushed ice. Garnish with a few blackberries (or raspberries) and a slice of lemon." };
    /// <summary>
    /// The drier variant swaps 1 tsp (5 ml) sugar syrup for 1 tsp (5 ml) lemon juice, so the total
    /// volume is unchanged: minus 5 ml plus 5 ml nets 0 ml. Translations should keep both amounts
    /// equal.
    /// </summary>
    public static ITranslatable AICocktails_Bramble_TastingNote => new SetttingsGroup.Translatable { Key = "AICocktails_bramble.tasting_note", DisplayName = "For my personal tastes, this recipe is a touch on the sweet side, but it comes straight from the man himself, so who am I to argue? If you want it a little drier, try taking 1 tsp (5 ml) sugar syrup out and adding 1 tsp (5 ml) extra lemon juice." };
    /// <summary>
    /// Title for the bramble id, which shares its suffix scheme with every other drink.
    /// </summary>
    public static ITranslatable AICocktails_Bramble_Title => new SetttingsGroup.Translatable { Key = "AICocktails_bramble.title", DisplayName = "Bramble" };

    /// <summary>
    /// The parenthetical recommendation is part of this one ingredient string.
    /// </summary>
    public static ITranslatable AICocktails_BrewedCoffee => new SetttingsGroup.Translatable { Key = "AICocktails_brewed_coffee", DisplayName = "Brewed Coffee (I recommend something floral and peachy)" };
    /// <summary>
    /// A separate key from brewed_coffee above; both stay standalone ingredient entries.
    /// </summary>
    public static ITranslatable AICocktails_BrewedEspressoCoffee => new SetttingsGroup.Translatable { Key = "AICocktails_brewed_espresso_coffee", DisplayName = "Brewed Espresso Coffee" };

    /// <summary>
    /// Bronx slots 1 to 5 list gin, two vermouths, juice and a cherry, in recipe order.
    /// </summary>
    public static ITranslatable AICocktails_Bronx_1 => new SetttingsGroup.Translatable { Key = "AICocktails_bronx.1", DisplayName = "Gordon's Gin" };
    /// <summary>
    /// Slots 2 and 3 both hold vermouth texts and differ only in wording.
    /// </summary>
    public static ITranslatable AICocktails_Bronx_2 => new SetttingsGroup.Translatable { Key = "AICocktails_bronx.2", DisplayName = "Martini Rosso" };
    /// <summary>
    /// Slot 3 of five, with the same "bronx." id prefix as its neighbours.
    /// </summary>
    public static ITranslatable AICocktails_Bronx_3 => new SetttingsGroup.Translatable { Key = "AICocktails_bronx.3", DisplayName = "Martini Extra Dry" };
    /// <summary>
    /// "Filtered" is part of the ingredient text, not a separate note key.
    /// </summary>
    public static ITranslatable AICocktails_Bronx_4 => new SetttingsGroup.Translatable { Key = "AICocktails_bronx.4", DisplayName = "Filtered Orange Juice" };
    /// <summary>
    /// Last Bronx slot and the last entry in this part of the class; the fifth slot holds the
    /// garnish.
    /// </summary>
    public static ITranslatable AICocktails_Bronx_5 => new SetttingsGroup.Translatable { Key = "AICocktails_bronx.5", DisplayName = "Maraschino Cocktail Cherry" };
}
