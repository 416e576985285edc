using Match3;
using TONET;


	public enum LastChanceMode
	{
		None, 		// всё штатно
		NotUsed, 	// можно использовать, но еще не использовано
		Using, 		// использование подсказки сейчас в процессе
		Used    	// уже подсказана один раз и более не нужно
	}
