/*
 * Two game-logic tests: the workshop pathfinder on a grid with a wall, and how a machine's stop
 * reasons set its status. Each starts with TestGame.Start() before building its own Workshop or
 * MachineState, so the two tests share nothing.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void PathGoesRoundBlockedTilesAndNoneWhenWalledIn()
    {
        TestGame.Start();
        Workshop workshop = new Workshop("9", 5, 5);
        for (int y = 0; y < 4; y++)
            workshop.unwalkableTilesList.Add(new WorkshopTileState(new Vector2(2, y)));

        ArrayList path = workshop.GetPath(new Vector2(0, 0), new Vector2(4, 0));
        Assert.Equal(new Vector2(0, 0), (Vector2)path[0]);
        Assert.Equal(new Vector2(4, 0), (Vector2)path[path.Count - 1]);
        Assert.Contains(new Vector2(2, 4), path.Cast<Vector2>());
        // Every step has length exactly 1, so the path moves one tile at a time along an axis; a
        // diagonal step would measure about 1.41.
        for (int i = 1; i < path.Count; i++)
            Assert.Equal(1f, ((Vector2)path[i] - (Vector2)path[i - 1]).magnitude);

        // Closing that last gap walls the goal off; GetPath then returns an empty list, not a
        // partial route.
        workshop.unwalkableTilesList.Add(new WorkshopTileState(new Vector2(2, 4)));
        Assert.Empty(workshop.GetPath(new Vector2(0, 0), new Vector2(4, 0)));
    }

    [Fact]
    public void StopReasonsDecideTheMachineStatus()
    {
        TestGame.Start();
        MachineDescription description = Singleton.Instance.machineItemRepository.FindMachine("CT16k20");
        MachineState machine = MachineState.ConstructFromMachineDescription(description);
        machine.AddStopReason(MachineStopReason.New(machine, MachineState.Status.Broke));
        Assert.Equal(MachineState.Status.Idle, machine.CurStatus);   // no order: reasons are ignored

        // Setting OrderId alone does not change the status; CalcNewStatus is called to move the
        // machine from Idle to Work.
        machine.OrderId = "OrderId_1";
        machine.CalcNewStatus();
        Assert.Equal(MachineState.Status.Work, machine.CurStatus);
        ManState worker = new ManState(ManState.ManType.Worker, 0, "Worker0");
        machine.AddStopReason(MachineStopReason.New(worker, MachineState.Status.EmplDebtSalary));
        Assert.Equal(MachineState.Status.EmplDebtSalary, machine.CurStatus);
        machine.AddStopReason(MachineStopReason.New(machine, MachineState.Status.Broke));
        Assert.Equal(MachineState.Status.Broke, machine.CurStatus);   // the graver reason wins
        // Removal names the owner and status the reason was added with; the remaining salary
        // reason then sets the status, and with no reasons left the machine goes back to Work.
        machine.DelStopReason(machine, MachineState.Status.Broke);
        Assert.Equal(MachineState.Status.EmplDebtSalary, machine.CurStatus);
        machine.DelStopReason(worker, MachineState.Status.EmplDebtSalary);
        Assert.Equal(MachineState.Status.Work, machine.CurStatus);
    }
}
