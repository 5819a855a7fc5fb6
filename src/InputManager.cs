/*
 * Turns joystick and three attack-button events into command objects queued on CommandManager and
 * does not change game state directly. Listeners are added in Start, so only input from then on
 * produces commands. Buttons 1 to 3 share one set of handlers that tell them apart by an index.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public ETCJoystick joystick;
    public ETCButton m_aAttack1;
    public ETCButton m_aAttack2;
    public ETCButton m_aAttack3;
    private Vector2 inputVector;


    void Start()
    {

        // All four direction events use the same handler, which reads both axes, so diagonal input
        // sends both components, such as (0.7, 0.7).
        joystick.OnPressUp.AddListener(JoystickHandlerMoving);
        joystick.OnPressDown.AddListener(JoystickHandlerMoving);
        joystick.OnPressLeft.AddListener(JoystickHandlerMoving);
        joystick.OnPressRight.AddListener(JoystickHandlerMoving);
        // When movement ends a separate command is queued, and the stored vector is cleared to
        // zero.
        joystick.onMoveEnd.AddListener(MoveEnd);

        // Each lambda captures a fixed index, so button 2's events reach the same handlers with
        // nAttackIndex 2.
        m_aAttack1.onDown.AddListener(() => { AttackDown(1); });
        m_aAttack1.onPressed.AddListener(() => { AttackPressed(1); });
        // This event also passes how long the button has been held, which is forwarded as
        // fPressedTime.
        m_aAttack1.onPressedValue.AddListener((fPressedTime) => { AttackPressedValue(1, fPressedTime); });
        m_aAttack1.onUp.AddListener(() => { AttackUp(1); });

        m_aAttack2.onDown.AddListener(() => { AttackDown(2); });
        m_aAttack2.onPressed.AddListener(() => { AttackPressed(2); });
        m_aAttack2.onPressedValue.AddListener((fPressedTime) => { AttackPressedValue(2, fPressedTime); });
        m_aAttack2.onUp.AddListener(() => { AttackUp(2); });

        m_aAttack3.onDown.AddListener(() => { AttackDown(3); });
        m_aAttack3.onPressed.AddListener(() => { AttackPressed(3); });
        m_aAttack3.onPressedValue.AddListener((fPressedTime) => { AttackPressedValue(3, fPressedTime); });
        m_aAttack3.onUp.AddListener(() => { AttackUp(3); });

    }

    private void JoystickHandlerMoving()
    {
        float horizontalMove = joystick.axisX.axisValue;
        float verticalMove = joystick.axisY.axisValue;
        inputVector = new Vector2(horizontalMove, verticalMove);

        Cmd_JoystickMove aCmd = new Cmd_JoystickMove();
        aCmd.inputVector = inputVector;
        Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
    }

    void MoveEnd()
    {
        inputVector = Vector2.zero;
        Cmd_JoystickMoveEnd aCmd = new Cmd_JoystickMoveEnd();
        Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
    }

    void AttackUp(int nIndex)
    {
        Cmd_AttackUp aCmd = new Cmd_AttackUp();
        aCmd.nAttackIndex = nIndex;
        Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
    }

    void AttackPressedValue(int nIndex, float fPressedTime)
    {
        Cmd_AttackPressedValue aCmd = new Cmd_AttackPressedValue();
        aCmd.nAttackIndex = nIndex;
        aCmd.fPressedTime = fPressedTime;
        Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
    }

    void AttackPressed(int nIndex)
    {
        Cmd_AttackPressed aCmd = new Cmd_AttackPressed();
        aCmd.nAttackIndex = nIndex;
        Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
    }

    void AttackDown(int nIndex)
    {
        Cmd_AttackDown aCmd = new Cmd_AttackDown();
        aCmd.nAttackIndex = nIndex;
        Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
    }

    void Update()
    {

    }



}
