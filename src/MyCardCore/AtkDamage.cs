/*
 * Reports the attack damage of one card: Value gives the fixed override when m_IsFixed is set, and
 * otherwise reads the card's current Atk on each access. Reset drops the override.
 */
namespace MyCardCore
{


    public class AtkDamage
    {
        CardEntity m_Card;
        public bool m_IsFixed;
        public int m_FixedValue;
        public AtkDamage(CardEntity card)
        {
            m_Card = card;
        }
        public int Value
        {
            get
            {
                int value = 0;
                if (m_IsFixed)
                {
                    value = m_FixedValue;
                }
                else
                {
                    value = m_Card.Atk;
                }
                return value;
            }
        }
        public void Reset()
        {
            m_IsFixed = false;
            m_FixedValue = 0;
        }
    }

}
