/*
 * Puts a currency assistant on top of the chatbot service using three prompt templates: general
 * questions, parsing a conversion request into AMOUNT/FROM/TO lines, and a short insight for one
 * currency pair. Each public method checks its input, fills its template with string.Format, sends
 * it through SendCompletionAsync and records lengths on a tracking op. A null reply or an
 * exception becomes a fallback string, so callers get text back rather than an exception. The
 * class keeps no mutable state, so its methods can be called in any order.
 */
using dalnefen.Toolkit14;

namespace WhisperUI.Services;

/// <summary>
/// AI Currency AI Service implementation for natural language currency conversions
/// </summary>
public class AICurrencyAIService : IAICurrencyAIService
{
    private readonly ICustomEvent customEvent;
    private readonly IChatbotService chatbotService;
    private readonly ICurrencyService currencyService;
    
    /// <summary>
    /// The only brace pair here is the {0} placeholder, which is filled with the caller's context
    /// text. Any other literal brace added to this text would need doubling, or string.Format
    /// throws FormatException and the caller's catch turns it into an error reply.
    /// </summary>
    private const string BASE_SYSTEM_MESSAGE = @"You are AI Currency Assistant, a helpful financial assistant specializing in currencies.

CAPABILITIES:
- Convert between any currencies (200+ supported including crypto and precious metals)
- Explain exchange rate concepts
- Provide travel financial tips
- Answer general currency questions

CURRENT CONTEXT:
{0}

RESPONSE GUIDELINES:
- Be concise and helpful
- Always show actual numbers when converting
- For conversions, show the rate used
- If asked about trends, note you have current rates only (not historical data)
- Be friendly but professional
- Keep responses brief (2-3 sentences unless more detail is needed)";

    /// <summary>
    /// Callers read the reply by its AMOUNT, FROM and TO labels or its ERROR prefix. {0} is filled
    /// with the caller's list of available currencies as given.
    /// </summary>
    private const string NLP_SYSTEM_MESSAGE = @"You are a currency conversion parser. Parse the user's natural language input and extract:
1. The amount to convert
2. The source currency code
3. The target currency code

Available currencies: {0}

Respond in this exact format:
AMOUNT: [number]
FROM: [currency code]
TO: [currency code]

If you cannot parse the input, respond with:
ERROR: [brief explanation]

Examples:
- 'convert 100 dollars to euros' -> AMOUNT: 100, FROM: USD, TO: EUR
- 'how much is 50 pounds in yen' -> AMOUNT: 50, FROM: GBP, TO: JPY";

    /// <summary>
    /// {0} is the source code, {1} the target code and {2} the rate already formatted as text, so
    /// the template itself does no number formatting.
    /// </summary>
    private const string INSIGHT_SYSTEM_MESSAGE = @"You are AI Currency Assistant. Provide a brief, helpful insight about the currency pair {0}/{1}.

Current rate: 1 {0} = {2} {1}

Provide 2-3 sentences about:
- What this rate means for travelers or businesses
- Any general tips for this currency pair
- Keep it practical and helpful

Do NOT provide investment advice or predict future rates.";

    public AICurrencyAIService(
        ICustomEvent customEvent, 
        IChatbotService chatbotService,
        ICurrencyService currencyService)
    {
        this.customEvent = customEvent;
        this.chatbotService = chatbotService;
        this.currencyService = currencyService;
    }

    /// <inheritdoc />
    public async Task<string> AskCurrencyQuestionAsync(string question, string currencyContext)
    {
        // The using declaration disposes the op when the method exits, whether it returns early,
        // returns normally or leaves through the catch.
        using var op = customEvent.StartOp(nameof(AICurrencyAIService) + "_" + nameof(AskCurrencyQuestionAsync));
        try
        {
            // A blank or whitespace question returns here before any telemetry update or chatbot
            // call.
            if (string.IsNullOrWhiteSpace(question))
            {
                return "Please ask a question about currencies.";
            }

            // Only the length of the question is recorded, not its text.
            op.AddUpdate("question_length", question.Length.ToString());

            // Build system message with currency context
            string systemMessage = string.Format(BASE_SYSTEM_MESSAGE, currencyContext);

            // Get response from AI
            string response = await this.chatbotService.SendCompletionAsync(
                question,
                systemMessage,
                requestJsonFormat: false);

            op.AddUpdate("response_length", (response?.Length ?? 0).ToString());

            // Only a null reply is replaced; an empty string from the chatbot passes through
            // unchanged.
            return response ?? "I couldn't process your question. Please try again.";
        }
        catch (Exception ex)
        {
            // The exception text is recorded on the op and also shown to the user in the returned
            // reply.
            op.AddUpdate("error", ex.Message);
            XamarinExtension.TrackError(ex);
            return $"Sorry, I encountered an error: {ex.Message}";
        }
    }

    /// <inheritdoc />
    public async Task<string> ParseNaturalLanguageConversionAsync(string input, string availableCurrencies)
    {
        using var op = customEvent.StartOp(nameof(AICurrencyAIService) + "_" + nameof(ParseNaturalLanguageConversionAsync));
        try
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                // This shares the "ERROR:" prefix with the format the model is told to use, so a
                // caller can detect every failure by one prefix check.
                return "ERROR: No input provided";
            }

            op.AddUpdate("input_length", input.Length.ToString());

            // Build NLP parsing prompt
            string systemMessage = string.Format(NLP_SYSTEM_MESSAGE, availableCurrencies);

            // Get parsed response from AI
            string response = await this.chatbotService.SendCompletionAsync(
                input,
                systemMessage,
                requestJsonFormat: false);

            op.AddUpdate("response_length", (response?.Length ?? 0).ToString());

            // The fallback for a null reply also starts with "ERROR:", keeping the same failure
            // format.
            return response ?? "ERROR: Could not parse conversion request";
        }
        catch (Exception ex)
        {
            op.AddUpdate("error", ex.Message);
            XamarinExtension.TrackError(ex);
            // Exceptions are reported with the same "ERROR:" prefix instead of the friendly
            // wording the other methods use.
            return $"ERROR: {ex.Message}";
        }
    }

    /// <inheritdoc />
    public async Task<string> GetCurrencyInsightAsync(string fromCurrency, string toCurrency, double rate)
    {
        using var op = customEvent.StartOp(nameof(AICurrencyAIService) + "_" + nameof(GetCurrencyInsightAsync));
        try
        {
            // Only the currency codes are checked; a zero or negative rate is passed into the
            // prompt unchanged.
            if (string.IsNullOrWhiteSpace(fromCurrency) || string.IsNullOrWhiteSpace(toCurrency))
            {
                return "Please select two currencies to get an insight.";
            }

            op.AddUpdate("from_currency", fromCurrency);
            op.AddUpdate("to_currency", toCurrency);
            // "F4" rounds to four decimals using the current culture, so 1.234567 becomes
            // "1.2346", or "1,2346" under a comma-decimal culture. The prompt below uses the same
            // string.
            op.AddUpdate("rate", rate.ToString("F4"));

            // Build insight system message
            string systemMessage = string.Format(INSIGHT_SYSTEM_MESSAGE, 
                fromCurrency, 
                toCurrency, 
                rate.ToString("F4"));

            // User message for the insight request
            string userMessage = $"Give me an insight about {fromCurrency} to {toCurrency}";

            // Get response from AI
            string response = await this.chatbotService.SendCompletionAsync(
                userMessage,
                systemMessage,
                requestJsonFormat: true);

            op.AddUpdate("response_length", (response?.Length ?? 0).ToString());

            return response ?? "I couldn't generate an insight for this currency pair.";
        }
        catch (Exception ex)
        {
            op.AddUpdate("error", ex.Message);
            XamarinExtension.TrackError(ex);
            return $"Sorry, I encountered an error: {ex.Message}";
        }
    }
}
