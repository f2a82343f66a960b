/*
 * Supplies part of the static LocalizationUI class: a long run of read-only properties, each
 * returning an ITranslatable that pairs a lookup Key with English DisplayName text for cocktail
 * recipes and ingredients. Every property is expression-bodied, so each read builds a brand-new
 * Translatable through an object initializer, and nothing is cached or shared between reads.
 * Recipe keys join a recipe prefix and a field such as title, history, instructions, tasting_note,
 * a numbered ingredient slot or a slot note, while standalone ingredient names use a single
 * underscore-joined key with no field part. The properties never read each other, so no call order
 * matters and no state is kept.
 */
using dalnefen.Toolkit14;
using static dalnefen.Toolkit14.SetttingsGroup;

namespace WhisperUI
{
    public static partial class LocalizationUI
    {
        /// <summary>
        /// Key uses the dotted recipe.field form: prefix AICocktails_bronx, field history. This
        /// file holds four Bronx fields (title, history, instructions, tasting_note) but no
        /// numbered ingredient keys such as AICocktails_bronx.1, unlike the Clover Club or
        /// Cosmopolitan groups further down.
        /// </summary>
        public static ITranslatable AICocktails_Bronx_History => new Translatable()
        {
            Key = "AICocktails_bronx.history",
            DisplayName = "This drink was the product of the long-since-demolished Waldorf-Astoria Hotel on Manhattan Island. It was first mixed in the hotel's Empire Room (the main restaurant) sometime around the turn of the 20th century by bartender Johnnie Solon, most likely as an antidote to more boozy drinks like the Martini and Manhattan. This Spanish-American war veteran claimed not to have named the drink after the New York borough, but after the newly opened Bronx Zoo. The drink was a real hit at the time, especially on warmer days and where a spot of daytime refreshment was in order. The drink has fallen out of fashion of late but as a mid-afternoon alternative to Pimm's and lemonade, or a white wine spritzer, the Bronx has the potential to shine (and it's in those situations that I suggest you mix one.)"
        };

        /// <summary>
        /// The getter runs on every access, so two reads of this property give two distinct
        /// objects, and a reference comparison between them is false even though their Key and
        /// DisplayName are identical.
        /// </summary>
        public static ITranslatable AICocktails_Bronx_Instructions => new Translatable()
        {
            Key = "AICocktails_bronx.instructions",
            DisplayName = "Shake all of the ingredients with cubed ice and strain into a chilled coupe. (This drink is perhaps improved by the use of blood orange juice, or through a combination of grapefruit juice and orange juice.)"
        };

        /// <summary>
        /// Any change a caller makes to the returned object is lost on the next read, because that
        /// read builds a fresh Translatable from these same literals.
        /// </summary>
        public static ITranslatable AICocktails_Bronx_TastingNote => new Translatable()
        {
            Key = "AICocktails_bronx.tasting_note",
            DisplayName = "A refreshing, citrus-forward cocktail with botanical gin notes balanced by sweet and dry vermouth, finished with bright orange juice and an optional cherry garnish."
        };

        /// <summary>
        /// Title holds the short recipe name. The Key is an exact literal, so anything that finds
        /// entries by Key must use the full string, including the lowercase prefix and the dot
        /// before title.
        /// </summary>
        public static ITranslatable AICocktails_Bronx_Title => new Translatable()
        {
            Key = "AICocktails_bronx.title",
            DisplayName = "Bronx"
        };

        /// <summary>
        /// Standalone ingredient entry: one underscore-joined key, no dot and no field part. The
        /// same text also sits under AICocktails_champagne_2. The two stay separate entries because
        /// their keys differ, so editing the text of one leaves the other unchanged.
        /// </summary>
        public static ITranslatable AICocktails_BrownSugarLump => new Translatable()
        {
            Key = "AICocktails_brown_sugar_lump",
            DisplayName = "Brown Sugar Lump"
        };

        /// <summary>
        /// The text matches the Corpse Reviver slot 2 entry. Both copies are independent literals,
        /// so a wording change must be made in each place where the same name is wanted.
        /// </summary>
        public static ITranslatable AICocktails_Calvados => new Translatable()
        {
            Key = "AICocktails_calvados",
            DisplayName = "Calvados"
        };

        /// <summary>
        /// Keys are literals and are not derived from DisplayName. Here the key happens to be the
        /// lowercase form of the display text, but changing DisplayName would leave the key as it
        /// is.
        /// </summary>
        public static ITranslatable AICocktails_Campari => new Translatable()
        {
            Key = "AICocktails_campari",
            DisplayName = "Campari"
        };

        /// <summary>
        /// The key spells the two words of the display text in lowercase with an underscore between
        /// them, so "Celery Stick" appears as celery_stick. This is a convention kept by hand, not
        /// computed.
        /// </summary>
        public static ITranslatable AICocktails_CeleryStick => new Translatable()
        {
            Key = "AICocktails_celery_stick",
            DisplayName = "Celery Stick"
        };

        /// <summary>
        /// Three keys in this file carry the same text "Chilled Champagne": this one,
        /// AICocktails_chilled_champagne and AICocktails_champagne_3. Any of them can be changed
        /// without touching the others.
        /// </summary>
        public static ITranslatable AICocktails_Champagne => new Translatable()
        {
            Key = "AICocktails_champagne",
            DisplayName = "Chilled Champagne"
        };

        /// <summary>
        /// Champagne Cocktail slots use underscores throughout (AICocktails_champagne_1 to _4), not
        /// the dotted .1 form the other recipes use. A key built as recipe prefix plus "." plus
        /// slot number would therefore not equal any of these strings.
        /// </summary>
        public static ITranslatable AICocktails_Champagne1 => new Translatable()
        {
            Key = "AICocktails_champagne_1",
            DisplayName = "Peychaud's Bitters"
        };

        /// <summary>
        /// Slot 2 carries the sugar lump, and the instructions below drop it into the glass after
        /// the bitters of slot 1 are dashed onto it.
        /// </summary>
        public static ITranslatable AICocktails_Champagne2 => new Translatable()
        {
            Key = "AICocktails_champagne_2",
            DisplayName = "Brown Sugar Lump"
        };

        /// <summary>
        /// Slot 3 repeats the text of the standalone AICocktails_champagne entry, but under its own
        /// key.
        /// </summary>
        public static ITranslatable AICocktails_Champagne3 => new Translatable()
        {
            Key = "AICocktails_champagne_3",
            DisplayName = "Chilled Champagne"
        };

        /// <summary>
        /// Slot 4 is the last Champagne Cocktail slot here. The instructions use it only to spritz
        /// oils over the finished drink.
        /// </summary>
        public static ITranslatable AICocktails_Champagne4 => new Translatable()
        {
            Key = "AICocktails_champagne_4",
            DisplayName = "Lemon Zest"
        };

        /// <summary>
        /// The recipe's other fields follow the same underscore form as its slots: _history,
        /// _instructions, _tasting_note and _title follow AICocktails_champagne with no dot. The
        /// text uses single quotes inside a regular double-quoted C# string, which need no
        /// escaping.
        /// </summary>
        public static ITranslatable AICocktails_ChampagneHistory => new Translatable()
        {
            Key = "AICocktails_champagne_history",
            DisplayName = "According to the definition from the newspaper The Balance and Columbian Repository (1806), a cocktail is 'spirits of any kind, sugar, water, and bitters.' But if you mix Champagne with sugar, water, and bitters then all you have is a slightly sweet, slightly bitter, and overly diluted glass of fizz... But if we treat Champagne as a mixture of spirit and water, then we need only add bitters and sugar for a delicious cocktail! The sugar will not actually contribute much in the way of sweetness, as its main purpose is to create bubbles. The rough surface of a sugar cube couldn't be better designed for bubble manufacture and the CO2 in the fizz gushes out of the drink as thousands of bubbles form to make fantastic visual theatre."
        };

        /// <summary>
        /// The steps here use the ingredient slots in the order 1 to 4: bitters, sugar lump,
        /// champagne, then lemon zest.
        /// </summary>
        public static ITranslatable AICocktails_ChampagneInstructions => new Translatable()
        {
            Key = "AICocktails_champagne_instructions",
            DisplayName = "Dash the bitters onto the sugar cube, then drop the cube into a chilled Champagne flute. Carefully pour the Champagne down the inside edge of the flute, being careful not to pour too fast, so as to avoid frothing. Pour right to the top, then finish with a twist of a piece of lemon zest over the top just to spritz the oils (which you can then discard)."
        };

        /// <summary>
        /// Tasting note for the underscore-keyed Champagne Cocktail group. Its key ends in
        /// _tasting_note, whereas the other recipes use .tasting_note.
        /// </summary>
        public static ITranslatable AICocktails_ChampagneTastingNote => new Translatable()
        {
            Key = "AICocktails_champagne_tasting_note",
            DisplayName = "Effervescent and elegant with gentle sweetness from the sugar cube, subtle herbal notes from Peychaud's bitters, and a bright citrus aroma from the lemon zest. The bubbles create a spectacular visual display."
        };

        /// <summary>
        /// Last of the underscore-form Champagne Cocktail keys. From here on, the recipe groups in
        /// this file return to the dotted form.
        /// </summary>
        public static ITranslatable AICocktails_ChampagneTitle => new Translatable()
        {
            Key = "AICocktails_champagne_title",
            DisplayName = "Champagne Cocktail"
        };

        /// <summary>
        /// Standalone ingredient entry. None of the numbered recipe slots in this file carries this
        /// text, so it appears only under this key here.
        /// </summary>
        public static ITranslatable AICocktails_CherryHeeringLiqueur => new Translatable()
        {
            Key = "AICocktails_cherry_heering_liqueur",
            DisplayName = "Cherry Heering Liqueur"
        };

        /// <summary>
        /// Same text as AICocktails_champagne and AICocktails_champagne_3, held under a third,
        /// separate key.
        /// </summary>
        public static ITranslatable AICocktails_ChilledChampagne => new Translatable()
        {
            Key = "AICocktails_chilled_champagne",
            DisplayName = "Chilled Champagne"
        };

        /// <summary>
        /// The text matches the AICocktails_club_soda entry, so both the chilled and the plain key
        /// lead to the same wording while remaining separate entries.
        /// </summary>
        public static ITranslatable AICocktails_ChilledClubSoda => new Translatable()
        {
            Key = "AICocktails_chilled_club_soda",
            DisplayName = "Chilled Club Soda"
        };

        /// <summary>
        /// The display text starts lowercase, like the Cuba Libre slot that repeats it. This code
        /// applies no case change, so the text is shown with the casing written here.
        /// </summary>
        public static ITranslatable AICocktails_ChilledCocaCola => new Translatable()
        {
            Key = "AICocktails_chilled_coca_cola",
            DisplayName = "chilled Coca-Cola"
        };

        public static ITranslatable AICocktails_ChilledGingerBeer => new Translatable()
        {
            Key = "AICocktails_chilled_ginger_beer",
            DisplayName = "Chilled Ginger Beer"
        };

        /// <summary>
        /// The longest standalone key here: every word of the display text appears in the key,
        /// joined by underscores, with the commas left out.
        /// </summary>
        public static ITranslatable AICocktails_ChilledPressedFilteredOrangeJuice => new Translatable()
        {
            Key = "AICocktails_chilled_pressed_filtered_orange_juice",
            DisplayName = "Chilled, Pressed and Filtered Orange Juice"
        };

        public static ITranslatable AICocktails_CinzanoRossoVermouth => new Translatable()
        {
            Key = "AICocktails_cinzano_rosso_vermouth",
            DisplayName = "Cinzano Rosso Vermouth"
        };

        /// <summary>
        /// Ingredient slots are numbered from 1 and joined to the recipe prefix with a dot. Clover
        /// Club runs from slot 1 to slot 5.
        /// </summary>
        public static ITranslatable AICocktails_CloverClub_1 => new Translatable()
        {
            Key = "AICocktails_clover_club.1",
            DisplayName = "Gin"
        };

        /// <summary>
        /// A slot note is keyed by appending .note to its slot key, so AICocktails_clover_club.1
        /// gets AICocktails_clover_club.1.note. In this file only this slot and Corpse Reviver slot
        /// 4 have notes.
        /// </summary>
        public static ITranslatable AICocktails_CloverClub_1_Note => new Translatable()
        {
            Key = "AICocktails_clover_club.1.note",
            DisplayName = "Darnley's View or any gin with a spicy kick"
        };

        public static ITranslatable AICocktails_CloverClub_2 => new Translatable()
        {
            Key = "AICocktails_clover_club.2",
            DisplayName = "Fresh Lemon Juice"
        };

        /// <summary>
        /// Slot 3 is the ingredient that the history text contrasts with grenadine.
        /// </summary>
        public static ITranslatable AICocktails_CloverClub_3 => new Translatable()
        {
            Key = "AICocktails_clover_club.3",
            DisplayName = "Raspberry Syrup"
        };

        public static ITranslatable AICocktails_CloverClub_4 => new Translatable()
        {
            Key = "AICocktails_clover_club.4",
            DisplayName = "Martini Extra Dry Vermouth"
        };

        /// <summary>
        /// Slot 5 is the last Clover Club slot. The instructions text describes it as optional, but
        /// it still has its own key like the others.
        /// </summary>
        public static ITranslatable AICocktails_CloverClub_5 => new Translatable()
        {
            Key = "AICocktails_clover_club.5",
            DisplayName = "Egg White"
        };

        /// <summary>
        /// The whole history is one string literal, stored exactly as written. Line breaks or
        /// sentence spacing change only if the literal itself is edited.
        /// </summary>
        public static ITranslatable AICocktails_CloverClub_History => new Translatable()
        {
            Key = "AICocktails_clover_club.history",
            DisplayName = "Part gin sour, part Martini, part raspberry liqueur, The Clover Club is fruity, dry, delicate, and fiendishly addictive. The cocktail was named for and enjoyed by the eponymous Philadelphia-based lawyers' and writers' club founded in 1882. Like many other gentleman's clubs of the time, a signature drink was an essential component of congenial gatherings. The Clover Club drink dates to 1896, as seen in the 1897 book, The Clover Club of Philadelphia. When I first became a bartender, we used to make the drink with gin, grenadine, lemon, and egg white. It was basically a pink gin sour. It tasted nice enough, but the earliest recipe calls for raspberry syrup, not grenadine, and also vermouth. Slowly, we bartenders began to embrace the classic version, and the true Clover Club blossomed once again."
        };

        /// <summary>
        /// Instruction text for the dry-shake method. Like the other fields, it is a plain literal
        /// with no placeholders or formatting tokens for a caller to fill in.
        /// </summary>
        public static ITranslatable AICocktails_CloverClub_Instructions => new Translatable()
        {
            Key = "AICocktails_clover_club.instructions",
            DisplayName = "Shake all the ingredients in a cocktail shaker with cubed ice then strain into a separate mixing beaker, cover, and shake again with no ice. This 'dry shake' whips air into the cocktail. Strain into a chilled coupe and drink quickly. Note: You can omit the egg white if you prefer, but it adds a lovely sherbet effect to the palate."
        };

        public static ITranslatable AICocktails_CloverClub_TastingNote => new Translatable()
        {
            Key = "AICocktails_clover_club.tasting_note",
            DisplayName = "Fruity, dry, delicate, and fiendishly addictive"
        };

        public static ITranslatable AICocktails_CloverClub_Title => new Translatable()
        {
            Key = "AICocktails_clover_club.title",
            DisplayName = "Clover Club"
        };

        /// <summary>
        /// Same text as AICocktails_chilled_club_soda. The two keys differ only by the chilled_
        /// part, while the display text is identical.
        /// </summary>
        public static ITranslatable AICocktails_ClubSoda => new Translatable()
        {
            Key = "AICocktails_club_soda",
            DisplayName = "Chilled Club Soda"
        };

        /// <summary>
        /// Standalone ingredient entry. The vermouth slots of the recipes here use their own keys
        /// and their own texts rather than pointing at entries like this one.
        /// </summary>
        public static ITranslatable AICocktails_CocchiVermouthDiTorino => new Translatable()
        {
            Key = "AICocktails_cocchi_vermouth_di_torino",
            DisplayName = "Cocchi Vermouth di Torino"
        };

        /// <summary>
        /// The text matches Corpse Reviver slot 4, which also has a note marking it as optional.
        /// </summary>
        public static ITranslatable AICocktails_CocktailBitters => new Translatable()
        {
            Key = "AICocktails_cocktail_bitters",
            DisplayName = "Cocktail Bitters"
        };

        /// <summary>
        /// The parenthetical belongs to the display text itself, and the key keeps only the two
        /// main words.
        /// </summary>
        public static ITranslatable AICocktails_CoconutMilk => new Translatable()
        {
            Key = "AICocktails_coconut_milk",
            DisplayName = "Coconut Milk (pressure-cooked if liked)"
        };

        /// <summary>
        /// The parenthetical suggestion is part of the display text. The key holds only the
        /// ingredient words.
        /// </summary>
        public static ITranslatable AICocktails_CoffeeLiqueur => new Translatable()
        {
            Key = "AICocktails_coffee_liqueur",
            DisplayName = "Coffee Liqueur (Try Conker)"
        };

        /// <summary>
        /// The same text is repeated under Cosmopolitan slot 2 with its own key.
        /// </summary>
        public static ITranslatable AICocktails_Cointreau => new Translatable()
        {
            Key = "AICocktails_cointreau",
            DisplayName = "Cointreau"
        };

        /// <summary>
        /// Corpse Reviver slots run from 1 to 4 in the dotted form, three spirits followed by
        /// bitters.
        /// </summary>
        public static ITranslatable AICocktails_CorpseReviver_1 => new Translatable()
        {
            Key = "AICocktails_corpse_reviver.1",
            DisplayName = "Hennessy Fine de Cognac"
        };

        public static ITranslatable AICocktails_CorpseReviver_2 => new Translatable()
        {
            Key = "AICocktails_corpse_reviver.2",
            DisplayName = "Calvados"
        };

        public static ITranslatable AICocktails_CorpseReviver_3 => new Translatable()
        {
            Key = "AICocktails_corpse_reviver.3",
            DisplayName = "Martini Rosso Vermouth"
        };

        public static ITranslatable AICocktails_CorpseReviver_4 => new Translatable()
        {
            Key = "AICocktails_corpse_reviver.4",
            DisplayName = "Cocktail Bitters"
        };

        /// <summary>
        /// The only note in the Corpse Reviver group, keyed as slot 4 plus .note, and marking that
        /// slot as optional.
        /// </summary>
        public static ITranslatable AICocktails_CorpseReviver_4_Note => new Translatable()
        {
            Key = "AICocktails_corpse_reviver.4.note",
            DisplayName = "A few dashes, entirely optional"
        };

        /// <summary>
        /// The history text contains a double space between two sentences. That spacing is part of
        /// the literal and is shown as written.
        /// </summary>
        public static ITranslatable AICocktails_CorpseReviver_History => new Translatable()
        {
            Key = "AICocktails_corpse_reviver.history",
            DisplayName = "'Corpse revivers' are thought to have once been a family of cocktails all to themselves, with references going back as far as the 1870s. Engineered to assist in the survival of the morning after the night before, many of these hangover cures have been lost to time and only a few still exist today. Whether it is a viable cure for a hangover is another story, but when made correctly this is a pretty good option for the middle of the evening.  Frank Meier was thought to have invented the Corpse Reviver #1 at some point in the 1920s while working at The Ritz in Paris. In his Artistry of Mixing Drinks (1934), he lists the drink as equal parts Cognac, Calvados, and sweet vermouth, shaken and strained. However, the drink also appears in Harry Craddock's The Savoy Cocktail Book (1930) as a stirred drink with twice the dose of Cognac. Harry states that it is: 'To be taken before 11 am, or whenever steam and energy are needed.'"
        };

        /// <summary>
        /// The instructions call for stirring, while the history describes both shaken and stirred
        /// forms. Only this stirred wording is stored.
        /// </summary>
        public static ITranslatable AICocktails_CorpseReviver_Instructions => new Translatable()
        {
            Key = "AICocktails_corpse_reviver.instructions",
            DisplayName = "Stir all the ingredients together in a mixing beaker with cubed ice and strain into a chilled coupe. You can add a few dashes of your favorite bitters if you want to be cool and break the rules."
        };

        public static ITranslatable AICocktails_CorpseReviver_TastingNote => new Translatable()
        {
            Key = "AICocktails_corpse_reviver.tasting_note",
            DisplayName = "A warming, spirit-forward cocktail with rich cognac depth complemented by apple brandy notes from the Calvados and herbal sweetness from the vermouth. Perfect for reviving the spirits on a cold evening."
        };

        public static ITranslatable AICocktails_CorpseReviver_Title => new Translatable()
        {
            Key = "AICocktails_corpse_reviver.title",
            DisplayName = "Corpse Reviver"
        };

        /// <summary>
        /// Cosmopolitan slots run from 1 to 5. Slots 2 and 4 repeat the text of the standalone
        /// orange-liqueur and cranberry entries.
        /// </summary>
        public static ITranslatable AICocktails_Cosmopolitan_1 => new Translatable()
        {
            Key = "AICocktails_cosmopolitan.1",
            DisplayName = "Belvedere Citrus Vodka"
        };

        public static ITranslatable AICocktails_Cosmopolitan_2 => new Translatable()
        {
            Key = "AICocktails_cosmopolitan.2",
            DisplayName = "Cointreau"
        };

        public static ITranslatable AICocktails_Cosmopolitan_3 => new Translatable()
        {
            Key = "AICocktails_cosmopolitan.3",
            DisplayName = "Fresh Lime Juice"
        };

        public static ITranslatable AICocktails_Cosmopolitan_4 => new Translatable()
        {
            Key = "AICocktails_cosmopolitan.4",
            DisplayName = "Cranberry Juice"
        };

        /// <summary>
        /// Slot 5 is a garnish, yet it is keyed like any other numbered ingredient.
        /// </summary>
        public static ITranslatable AICocktails_Cosmopolitan_5 => new Translatable()
        {
            Key = "AICocktails_cosmopolitan.5",
            DisplayName = "Flamed Orange Zest"
        };

        /// <summary>
        /// The text contains em dashes, which are non-ASCII characters. The source file's encoding
        /// must keep them intact, or the displayed text will change.
        /// </summary>
        public static ITranslatable AICocktails_Cosmopolitan_History => new Translatable()
        {
            Key = "AICocktails_cosmopolitan.history",
            DisplayName = "The Cosmopolitan was the poster boy of the cocktail revival during the 1980s and 90s. Its iconic pale pink hue presented in a long stemmed martini glass defines an entire era of cocktail culture. How has this drink remained on the tip of everyone's tongue for so long? Well, this might come as a shock, so brace yourselves—it's really very tasty. That is, when it's made correctly. The genius of a Cosmopolitan is that it combines all three of the major citrus fruits into one balanced drink. This fact is often overlooked, mainly due to the color of the resulting liquid, which would have you believe that it's raspberry, strawberry, or cranberry flavored. 'But it is cranberry flavored!' I hear you cry. No. It's cranberry colored, that's all. A properly mixed Cosmo should contain only a small splash of cranberry, for a little color and dilution. It's the other ingredients that are doing the heavy lifting here—citrus vodka, orange curaçao, and lime juice."
        };

        /// <summary>
        /// Instructions for the shaken, double-strained method. The field suffix is the dotted
        /// .instructions, like the other non-Champagne groups.
        /// </summary>
        public static ITranslatable AICocktails_Cosmopolitan_Instructions => new Translatable()
        {
            Key = "AICocktails_cosmopolitan.instructions",
            DisplayName = "Shake all the ingredients together in a cocktail shaker with cubed ice until ice cold, then double strain into a chilled martini glass."
        };

        public static ITranslatable AICocktails_Cosmopolitan_TastingNote => new Translatable()
        {
            Key = "AICocktails_cosmopolitan.tasting_note",
            DisplayName = "A balanced, refreshing citrus-forward cocktail with a subtle cranberry color and a sophisticated citrus vodka base complemented by orange liqueur and fresh lime juice."
        };

        public static ITranslatable AICocktails_Cosmopolitan_Title => new Translatable()
        {
            Key = "AICocktails_cosmopolitan.title",
            DisplayName = "Cosmopolitan"
        };

        /// <summary>
        /// Same text as Cosmopolitan slot 4, under a separate standalone key.
        /// </summary>
        public static ITranslatable AICocktails_CranberryJuice => new Translatable()
        {
            Key = "AICocktails_cranberry_juice",
            DisplayName = "Cranberry Juice"
        };

        /// <summary>
        /// The display text has an accented è while the key stays plain ASCII (creme).
        /// </summary>
        public static ITranslatable AICocktails_CremeDeMure => new Translatable()
        {
            Key = "AICocktails_creme_de_mure",
            DisplayName = "Crème de Mure"
        };

        /// <summary>
        /// Unlike the entry above, this display text is written without the accent, while the key
        /// takes the same ASCII form.
        /// </summary>
        public static ITranslatable AICocktails_CremeDeViolette => new Translatable()
        {
            Key = "AICocktails_creme_de_violette",
            DisplayName = "Creme de Violette"
        };

        /// <summary>
        /// Cuba Libre slot texts are all lowercase. Slot 1 is lime, which the instructions muddle
        /// first.
        /// </summary>
        public static ITranslatable AICocktails_CubaLibre_1 => new Translatable()
        {
            Key = "AICocktails_cuba_libre.1",
            DisplayName = "lime"
        };

        public static ITranslatable AICocktails_CubaLibre_2 => new Translatable()
        {
            Key = "AICocktails_cuba_libre.2",
            DisplayName = "aged white rum"
        };

        /// <summary>
        /// The same text, with the same lowercase start, as the standalone
        /// AICocktails_chilled_coca_cola entry.
        /// </summary>
        public static ITranslatable AICocktails_CubaLibre_3 => new Translatable()
        {
            Key = "AICocktails_cuba_libre.3",
            DisplayName = "chilled Coca-Cola"
        };

        public static ITranslatable AICocktails_CubaLibre_History => new Translatable()
        {
            Key = "AICocktails_cuba_libre.history",
            DisplayName = "Just because a mixed drink only contains two or three ingredients, it doesn't discount it from being a great contender. Despite our overfamiliarity with it, Coca-Cola is an undeniably brilliant and, dare I say it, complex product. The fact that I'm drawn to drink it on both a hot summer's day and a cold winter's evening is an achievement that cannot be ignored. And the fact that it pairs so well with rum should not come as a surprise—citrus, spice, and light floral aromatics are all long-time bedfellows of cane spirit."
        };

        /// <summary>
        /// The steps use the slots in the order lime, rum, cola. This matches slots 1 to 3, and
        /// lime juice is added again after the muddle.
        /// </summary>
        public static ITranslatable AICocktails_CubaLibre_Instructions => new Translatable()
        {
            Key = "AICocktails_cuba_libre.instructions",
            DisplayName = "In accordance with the version of this drink in Charles H. Baker's Gentleman's Companion (1939), I'm a strong advocate of a quick lime muddle as the first step of construction. Squeeze the lime juice into a separate vessel and drop the spent shell into a highball glass. Squash it to remove the oils, then add cubed ice, rum, lime juice and cola. Give it a good stir with a barspoon and add more ice or cola if desired."
        };

        public static ITranslatable AICocktails_CubaLibre_TastingNote => new Translatable()
        {
            Key = "AICocktails_cuba_libre.tasting_note",
            DisplayName = "Citrus, spice, and light floral aromatics paired with the complex sweetness of cola and the clean spirit of aged rum."
        };

        public static ITranslatable AICocktails_CubaLibre_Title => new Translatable()
        {
            Key = "AICocktails_cuba_libre.title",
            DisplayName = "Cuba Libre"
        };

        /// <summary>
        /// The apostrophe in the display text is dropped from the key, leaving dads_hat.
        /// </summary>
        public static ITranslatable AICocktails_DadsHatPennsylvaniaRyeWhiskey => new Translatable()
        {
            Key = "AICocktails_dads_hat_pennsylvania_rye_whiskey",
            DisplayName = "Dad's Hat Pennsylvania Rye Whiskey"
        };

        /// <summary>
        /// Daiquiri slots run from 1 to 3: rum, lime juice and sugar syrup.
        /// </summary>
        public static ITranslatable AICocktails_Daiquiri_1 => new Translatable()
        {
            Key = "AICocktails_daiquiri.1",
            DisplayName = "Bacardi Carta Blanca Rum"
        };

        public static ITranslatable AICocktails_Daiquiri_2 => new Translatable()
        {
            Key = "AICocktails_daiquiri.2",
            DisplayName = "Fresh Lime Juice"
        };

        public static ITranslatable AICocktails_Daiquiri_3 => new Translatable()
        {
            Key = "AICocktails_daiquiri.3",
            DisplayName = "Sugar Syrup"
        };

        /// <summary>
        /// The history describes the sour formula as four parts spirit, two parts citrus and one
        /// part sugar. It gives no amounts for the slots in this file.
        /// </summary>
        public static ITranslatable AICocktails_Daiquiri_History => new Translatable()
        {
            Key = "AICocktails_daiquiri.history",
            DisplayName = "The Daiquiri is not a forgiving cocktail when it comes to subtle changes in its formula and should never be confused with a sour. The sour family of cocktails are a simple bunch: four parts spirit, two parts citrus, one part sugar—you can't go wrong really. If you make a Daiquiri to this formula, however, it'll be easily overshadowed by all that sweet and sour. This classic cocktail is about discretion and finesse, and to balance it correctly you need a higher ratio of rum. With this formula, the drink is less opaque, and seems to glow with a soft turquoise luminance. It tastes far better too."
        };

        public static ITranslatable AICocktails_Daiquiri_Instructions => new Translatable()
        {
            Key = "AICocktails_daiquiri.instructions",
            DisplayName = "Add all the ingredients to a cocktail shaker and shake vigorously with cubed ice for at least 30 seconds. Strain into a frozen coupe. Don't garnish it—there's no point—the drink will be gone before you even notice it's there."
        };

        public static ITranslatable AICocktails_Daiquiri_TastingNote => new Translatable()
        {
            Key = "AICocktails_daiquiri.tasting_note",
            DisplayName = "A perfectly balanced cocktail with a soft turquoise luminance, less opaque than typical sours, showcasing the rum's character with subtle sweetness and citrus."
        };

        public static ITranslatable AICocktails_Daiquiri_Title => new Translatable()
        {
            Key = "AICocktails_daiquiri.title",
            DisplayName = "Daiquiri"
        };

        /// <summary>
        /// Dark &amp; Stormy slots run from 1 to 3, listed ginger beer first and rum second, which
        /// matches the instructions adding the rum last.
        /// </summary>
        public static ITranslatable AICocktails_DarkAndStormy_1 => new Translatable()
        {
            Key = "AICocktails_dark_and_stormy.1",
            DisplayName = "Luscombe Organic Hot Ginger Beer"
        };

        public static ITranslatable AICocktails_DarkAndStormy_2 => new Translatable()
        {
            Key = "AICocktails_dark_and_stormy.2",
            DisplayName = "Goslings Black Seal Rum"
        };

        public static ITranslatable AICocktails_DarkAndStormy_3 => new Translatable()
        {
            Key = "AICocktails_dark_and_stormy.3",
            DisplayName = "Lime Wedge"
        };

        public static ITranslatable AICocktails_DarkAndStormy_History => new Translatable()
        {
            Key = "AICocktails_dark_and_stormy.history",
            DisplayName = "There are only a handful of cocktails on the planet that are legally trademarked, and for reasons unknown, all but one of them (the Sazerac) is based on rum. The Dark 'n' Stormy is one such drink, made using Gosling's Black Seal rum, ginger beer and, occasionally, lime juice. It has been under the stewardship of Gosling Brothers in Bermuda since it first manifested itself around the time of World War I. The flavor pairing has more distant origins and of course you're free to call a dark rum and ginger whatever you like, but if you're using the name Dark 'n' Stormy on a cocktail menu or even in a book, you are legally obliged to use Gosling's in the recipe. Gosling's first trademarked the drink in the late 1970s, and since then, Bermuda has become its unofficial home. As for the name of the drink, that was likely chosen on account of its brooding appearance—dark clouds of alcohol and spice engulfing each other in a disquieting fashion."
        };

        public static ITranslatable AICocktails_DarkAndStormy_Instructions => new Translatable()
        {
            Key = "AICocktails_dark_and_stormy.instructions",
            DisplayName = "Build the drink into a highball glass filled with plenty of cubed ice. Unlike most cocktails, it's nice to take a backwards approach and add the rum to the glass last, along with a squashed wedge of lime. This means you get the full effect of the storm as the light and heavy liquids fight to remain separate."
        };

        public static ITranslatable AICocktails_DarkAndStormy_TastingNote => new Translatable()
        {
            Key = "AICocktails_dark_and_stormy.tasting_note",
            DisplayName = "A bold, spicy cocktail where rich dark rum meets fiery ginger beer, creating a dramatic layered effect with refreshing lime brightness."
        };

        /// <summary>
        /// The display title uses "&amp;" while the key spells out "and" (dark_and_stormy), so the
        /// title text can't be turned back into the key by swapping spaces for underscores.
        /// </summary>
        public static ITranslatable AICocktails_DarkAndStormy_Title => new Translatable()
        {
            Key = "AICocktails_dark_and_stormy.title",
            DisplayName = "Dark & Stormy"
        };

        /// <summary>
        /// The apostrophe and hyphens of the display text are absent from the key, while the digits
        /// stay, giving dewars_12_year_old.
        /// </summary>
        public static ITranslatable AICocktails_Dewars12YearOldScotchWhisky => new Translatable()
        {
            Key = "AICocktails_dewars_12_year_old_scotch_whisky",
            DisplayName = "Dewar's 12-Year-Old Scotch Whisky"
        };
    }
}
