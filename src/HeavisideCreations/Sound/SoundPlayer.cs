using UnityEngine;

namespace HeavisideCreations.Sound
{
	public interface ISoundPlayer
	{
		void StopBgm(float fadeDuration);
	}

	public sealed class SoundPlayer : MonoBehaviour, ISoundPlayer
	{
		[SerializeField]
		private AudioSource m_BgmSource;

		private float m_FadeSpeed;

		/// <summary>
		/// Fades the BGM to silence over fadeDuration seconds, then stops it.
		/// </summary>
		public void StopBgm(float fadeDuration)
		{
			m_FadeSpeed = m_BgmSource.volume / fadeDuration;
		}

		private void Update()
		{
			if (m_FadeSpeed > 0f)
			{
				m_BgmSource.volume -= m_FadeSpeed * Time.deltaTime;
				if (m_BgmSource.volume <= 0f)
				{
					m_FadeSpeed = 0f;
					m_BgmSource.Stop();
				}
			}
		}
	}
}
