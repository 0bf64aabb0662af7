namespace JalmeRio.Services;

/// <summary>
/// Markup extension for translated text: {TranslateService Name=key} binds to the key's text and
/// follows the language when it changes.
/// </summary>
[ContentProperty(nameof(Name))]
public class TranslateService : IMarkupExtension<BindingBase>
{
	public string Name { get; set; } = "";

	public BindingBase ProvideValue(IServiceProvider serviceProvider) =>
		new Binding($"[{Name}]", BindingMode.OneWay, source: LocalizationService.Instance);

	object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

	public static string GetTranslation(string name) => LocalizationService.Instance[name];
}
